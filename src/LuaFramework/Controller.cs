/*
 * Dispatches a named message in two ways: first a fresh command object of the type registered for
 * that name runs, then every view registered for the name gets the message. Registering a command
 * name again replaces its type. A name with neither a command nor views is ignored.
 */
using System;
using System.Collections.Generic;

namespace LuaFramework {
    /// <summary>
    /// Runs a new command of the type registered for a message's name, then hands the message to
    /// the views registered for that name.
    /// </summary>
    public class Controller : IController {
        private Dictionary<string, Type> m_commandMap = new Dictionary<string, Type>();
        private Dictionary<string, List<IView>> m_viewCmdMap = new Dictionary<string, List<IView>>();

        public void RegisterCommand(string messageName, Type commandType) {
            m_commandMap[messageName] = commandType;
        }

        public void RegisterViewCommand(IView view, string[] commandNames) {
            foreach (string name in commandNames) {
                List<IView> views;
                if (!m_viewCmdMap.TryGetValue(name, out views)) {
                    views = new List<IView>();
                    m_viewCmdMap.Add(name, views);
                }
                // A view is added only once per name, however often it registers.
                if (!views.Contains(view)) {
                    views.Add(view);
                }
            }
        }

        public void ExecuteCommand(IMessage message) {
            Type commandType;
            if (m_commandMap.TryGetValue(message.Name, out commandType)) {
                // A new instance is created per message, so commandType needs a public
                // parameterless constructor and no command state lasts between messages.
                ICommand command = (ICommand)Activator.CreateInstance(commandType);
                command.Execute(message);
            }
            List<IView> views;
            if (m_viewCmdMap.TryGetValue(message.Name, out views)) {
                // Iterating a copy lets a view register or remove views while handling the message
                // without breaking the loop.
                foreach (IView view in views.ToArray()) {
                    view.OnMessage(message);
                }
            }
        }

        public void RemoveCommand(string messageName) {
            m_commandMap.Remove(messageName);
        }

        public void RemoveViewCommand(IView view, string[] commandNames) {
            foreach (string name in commandNames) {
                List<IView> views;
                if (m_viewCmdMap.TryGetValue(name, out views)) {
                    views.Remove(view);
                }
            }
        }

        public bool HasCommand(string messageName) {
            return m_commandMap.ContainsKey(messageName);
        }
    }
}
