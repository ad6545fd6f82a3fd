/*
 * Contract for receivers of named custom audio events with an origin point, covering name checks,
 * registration and listing their AudioEventGroups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public interface ICustomEventReceiver
    {
        void CheckForIllegalCustomEvents();

        void ReceiveEvent(string customEventName, Vector3 originPoint);

        bool SubscribesToEvent(string customEventName);

        void RegisterReceiver();

        void UnregisterReceiver();

        IList<AudioEventGroup> GetAllEvents();
    }
}
