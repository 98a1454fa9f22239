/*
 * Forwards command registration and messages to a Controller, and keeps named manager components
 * on one GameManager object. That object is created on first need and kept across scene loads. An
 * entry whose component Unity has destroyed counts as absent, so AddManager adds a new one and
 * GetManager returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Sends messages to the commands registered for them and keeps the framework's managers, the
    /// components of one GameManager object that lives across scenes.
    /// </summary>
    public class Facade {
        private IController m_controller;
        private GameObject m_gameManager;
        private Dictionary<string, Component> m_managers = new Dictionary<string, Component>();

        /// <summary>
        /// InitFramework is virtual and called here, so an override runs before any subclass
        /// constructor body.
        /// </summary>
        protected Facade() {
            InitFramework();
        }

        protected virtual void InitFramework() {
            if (m_controller == null) {
                m_controller = new Controller();
            }
        }

        public void RegisterCommand(string commandName, Type commandType) {
            m_controller.RegisterCommand(commandName, commandType);
        }

        public void RegisterViewCommand(IView view, string[] commandNames) {
            m_controller.RegisterViewCommand(view, commandNames);
        }

        public void RemoveCommand(string commandName) {
            m_controller.RemoveCommand(commandName);
        }

        public void RemoveMultiCommand(params string[] commandNames) {
            foreach (string name in commandNames) {
                RemoveCommand(name);
            }
        }

        public bool HasCommand(string commandName) {
            return m_controller.HasCommand(commandName);
        }

        /// <summary>
        /// Both overloads wrap the name and body in a Message and dispatch it before returning: the
        /// command first, then the views.
        /// </summary>
        public void SendMessageCommand(string message, object body = null) {
            m_controller.ExecuteCommand(new Message(message, body));
        }

        /// <summary>
        /// The type says what the message is about: a protocol code, a panel's name.
        /// </summary>
        public void SendMessageCommand(string message, string type, object body = null) {
            m_controller.ExecuteCommand(new Message(message, body, type));
        }

        private GameObject AppGameManager {
            get {
                if (m_gameManager == null) {
                    m_gameManager = new GameObject("GameManager");
                    // The object is kept across scene loads so managers outlive the scene that
                    // added them.
                    UnityEngine.Object.DontDestroyOnLoad(m_gameManager);
                }
                return m_gameManager;
            }
        }

        public T AddManager<T>(string typeName) where T : Component {
            Component manager;
            // The cast throws if a different component type was stored under this name, whereas
            // GetManager's as-cast returns null instead.
            if (m_managers.TryGetValue(typeName, out manager) && manager != null) {
                return (T)manager;
            }
            T added = AppGameManager.AddComponent<T>();
            m_managers[typeName] = added;
            return added;
        }

        /// <summary>
        /// Null before the manager is added, or once it is gone.
        /// </summary>
        public T GetManager<T>(string typeName) where T : Component {
            Component manager;
            if (m_managers.TryGetValue(typeName, out manager) && manager != null) {
                return manager as T;
            }
            return null;
        }

        public void RemoveManager(string typeName) {
            Component manager;
            if (m_managers.TryGetValue(typeName, out manager)) {
                // The entry is removed even if its component is already destroyed; only a live
                // component is destroyed.
                m_managers.Remove(typeName);
                if (manager != null) {
                    UnityEngine.Object.Destroy(manager);
                }
            }
        }
    }
}
