// Replacement for the publisher framework's SoundManager (the engine's audio is not available here, so nothing is heard).
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// Plays sounds by name on layers, each with its own mute and pause state. Nothing is heard
    /// here: the manager keeps what each layer plays. A looping sound plays until its layer is
    /// stopped, a timed one for its time (not counting pauses), a one-shot is only recorded.
    /// </summary>
    public class SoundManager
    {
        private class PlayingSound
        {
            public string name;
            public bool loop;
            public float endTime;
            public float remaining;
        }

        private class Layer
        {
            public bool muted;
            public bool paused;
            public readonly List<PlayingSound> playing = new List<PlayingSound>();
        }

        private readonly Dictionary<SoundLayer, Layer> m_Layers = new Dictionary<SoundLayer, Layer>();

        /// <summary>Plays one of the sounds in the list (picked at random) on the layer.</summary>
        public void PlaySound(List<string> soundList, SoundLayer layer, bool loop)
        {
            string name = Pick(soundList);
            if (name == null)
            {
                return;
            }
            Layer state = GetLayer(layer);
            if (loop)
            {
                state.playing.Add(new PlayingSound { name = name, loop = true });
            }
        }

        /// <summary>Plays one of the sounds in the list on the layer for timeToPlay seconds.</summary>
        public void PlayTimedSound(List<string> soundList, SoundLayer layer, float timeToPlay)
        {
            string name = Pick(soundList);
            if (name == null)
            {
                return;
            }
            Layer state = GetLayer(layer);
            PlayingSound sound = new PlayingSound { name = name, loop = false };
            if (state.paused)
            {
                sound.remaining = timeToPlay;
            }
            else
            {
                sound.endTime = Time.time + timeToPlay;
            }
            state.playing.Add(sound);
        }

        public void StopSoundLayer(SoundLayer layer)
        {
            GetLayer(layer).playing.Clear();
        }

        public void PauseSoundLayer(SoundLayer layer)
        {
            Layer state = GetLayer(layer);
            if (state.paused)
            {
                return;
            }
            Expire(state);
            foreach (PlayingSound sound in state.playing)
            {
                if (!sound.loop)
                {
                    sound.remaining = sound.endTime - Time.time;
                }
            }
            state.paused = true;
        }

        public void UnPauseSoundLayer(SoundLayer layer)
        {
            Layer state = GetLayer(layer);
            if (!state.paused)
            {
                return;
            }
            foreach (PlayingSound sound in state.playing)
            {
                if (!sound.loop)
                {
                    sound.endTime = Time.time + sound.remaining;
                }
            }
            state.paused = false;
        }

        public void PauseAllLayers()
        {
            foreach (SoundLayer layer in AllLayers())
            {
                PauseSoundLayer(layer);
            }
        }

        public void UnPauseAllLayers()
        {
            foreach (SoundLayer layer in AllLayers())
            {
                UnPauseSoundLayer(layer);
            }
        }

        public void MuteAllLayers()
        {
            foreach (SoundLayer layer in AllLayers())
            {
                GetLayer(layer).muted = true;
            }
        }

        /// <summary>Unmutes every layer; the Music layer only when includeMusic is true.</summary>
        public void UnMuteAllLayers(bool includeMusic)
        {
            foreach (SoundLayer layer in AllLayers())
            {
                if (layer == SoundLayer.Music && !includeMusic)
                {
                    continue;
                }
                GetLayer(layer).muted = false;
            }
        }

        public bool IsLayerMuted(SoundLayer layer)
        {
            return GetLayer(layer).muted;
        }

        private Layer GetLayer(SoundLayer layer)
        {
            Layer state;
            if (!m_Layers.TryGetValue(layer, out state))
            {
                state = new Layer();
                m_Layers[layer] = state;
            }
            return state;
        }

        private static IEnumerable<SoundLayer> AllLayers()
        {
            return (SoundLayer[])System.Enum.GetValues(typeof(SoundLayer));
        }

        private static void Expire(Layer state)
        {
            if (state.paused)
            {
                return;
            }
            state.playing.RemoveAll(sound => !sound.loop && sound.endTime <= Time.time);
        }

        private static string Pick(List<string> soundList)
        {
            if (soundList == null || soundList.Count == 0)
            {
                return null;
            }
            string name = soundList.Count == 1 ? soundList[0] : soundList[Random.Range(0, soundList.Count)];
            // An empty name (a sound the game has no clip for) plays nothing.
            return string.IsNullOrEmpty(name) ? null : name;
        }
    }
}
