// Stand-in for FMOD.Studio: event instances and buses that keep their state; no sound is made.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public class EventInstance
    {
        private readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();
        private ATTRIBUTES_3D m_attributes;
        private bool m_playing;
        private bool m_released;
        private float m_volume = 1f;

        public RESULT start()
        {
            if (m_released)
                return RESULT.ERR_INVALID_HANDLE;
            m_playing = true;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE _mode)
        {
            if (m_released && !m_playing)
                return RESULT.ERR_INVALID_HANDLE;
            m_playing = false;
            return RESULT.OK;
        }

        // The instance is freed once it stops; a one-shot released while playing plays to its end.
        public RESULT release()
        {
            if (m_released)
                return RESULT.ERR_INVALID_HANDLE;
            m_released = true;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D _attributes)
        {
            if (m_released && !m_playing)
                return RESULT.ERR_INVALID_HANDLE;
            m_attributes = _attributes;
            return RESULT.OK;
        }

        public RESULT setVolume(float _volume)
        {
            if (m_released && !m_playing)
                return RESULT.ERR_INVALID_HANDLE;
            m_volume = _volume;
            return RESULT.OK;
        }

        /// <summary>
        /// This stub stores a value under any name. FMOD Studio instead returns an error for a
        /// parameter name the event does not have.
        /// </summary>
        public RESULT setParameterValue(string _name, float _value)
        {
            if (m_released && !m_playing)
                return RESULT.ERR_INVALID_HANDLE;
            m_parameters[_name] = _value;
            return RESULT.OK;
        }
    }

    public class Bus
    {
        private float m_faderLevel = 1f;

        public RESULT setFaderLevel(float _volume)
        {
            m_faderLevel = _volume;
            return RESULT.OK;
        }

        public RESULT getFaderLevel(out float _volume)
        {
            _volume = m_faderLevel;
            return RESULT.OK;
        }
    }
}
