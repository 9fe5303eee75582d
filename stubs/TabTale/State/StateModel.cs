// Replacement for the publisher framework's StateModel<T> (a persisted state model; the framework is not available here).
using LitJson;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// Holds one state record in _data: loaded from the local store when the model is made (a new T
    /// when the store has none), written back by Save.
    /// </summary>
    public class StateModel<T> where T : class, IStateData, new()
    {
        protected T _data;

        public StateModel()
        {
            _data = Load();
        }

        public void Save()
        {
            StateStore.Write(_data.GetStateName(), JsonMapper.ToJson(_data));
        }

        private static T Load()
        {
            T data = new T();
            string json = StateStore.Read(data.GetStateName());
            if (json == null)
            {
                return data;
            }
            try
            {
                T loaded = JsonMapper.ToObject<T>(json);
                return loaded ?? data;
            }
            catch (JsonException e)
            {
                Debug.LogError("[StateModel] the saved " + data.GetStateName() + " could not be read, starting anew: " + e.Message);
                return data;
            }
        }
    }
}
