// Stand-in for FMOD for Unity (FMODUnity): the runtime manager, its helpers, the listener and the event attribute.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    public class StudioListener : MonoBehaviour
    {
    }

    public static class RuntimeUtils
    {
        private static FMOD.VECTOR ToFMODVector(Vector3 _vec)
        {
            FMOD.VECTOR result;
            result.x = _vec.x;
            result.y = _vec.y;
            result.z = _vec.z;
            return result;
        }

        // Unity's forward and up axes, as the plugin gives for a position alone.
        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 _pos)
        {
            FMOD.ATTRIBUTES_3D attributes = new FMOD.ATTRIBUTES_3D();
            attributes.position = ToFMODVector(_pos);
            attributes.forward = ToFMODVector(new Vector3(0f, 0f, 1f));
            attributes.up = ToFMODVector(new Vector3(0f, 1f, 0f));
            return attributes;
        }

        public static void EnforceLibraryOrder()
        {
        }
    }

    public static class RuntimeManager
    {
        private static readonly Dictionary<string, Bus> s_buses = new Dictionary<string, Bus>();

        public static EventInstance CreateInstance(string _path)
        {
            return new EventInstance();
        }

        public static void PlayOneShot(string _path, Vector3 _position = new Vector3())
        {
            EventInstance instance = CreateInstance(_path);
            instance.set3DAttributes(_position.To3DAttributes());
            instance.start();
            instance.release();
        }

        public static Bus GetBus(string _path)
        {
            Bus bus;
            if (!s_buses.TryGetValue(_path, out bus))
            {
                bus = new Bus();
                s_buses.Add(_path, bus);
            }
            return bus;
        }

        // Banks hold the sound data, which this stand-in has none of.
        public static void LoadBank(string _bankName)
        {
        }

        // The game's own variant for the banks its decompress window needs before the others.
        public static void LoadBank_UncompressWin(string _bankName)
        {
            LoadBank(_bankName);
        }

        public static void UnloadBank(string _bankName)
        {
        }
    }
}
