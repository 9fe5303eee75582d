/*
 * Unity-serializable data for phone messages: each message has a name, a type and a Transform,
 * plus items with localized text, a sender and buttons tied to a scene.
 */
using UnityEngine;
using System;

namespace TabTale
{
    namespace Zenmenia
    {
        /// <summary>
        /// Serializable lets Unity store these in inspector-edited fields.
        /// </summary>
        [Serializable]
        public class PhoneMsgContent
        {
            public string name;

            public PhoneMsgType type;

            public Transform trans;

            public PhoneContentItem[] content;
        }

        [Serializable]
        public class PhoneContentItem
        {
            public string contentLocalization;

            public GameSceneID btnSceneId;

            public PhoneSenderType sender;

            public string[] btnLocalization;
        }
    }
}
