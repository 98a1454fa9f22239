using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Hands a panel's life to the Lua table named after its object: "RechargePanel(Clone)" calls
    /// RechargePanel.Awake(gameObject), RechargePanel.Start() and so on, where the scripts define them.
    /// </summary>
    public class LuaBehaviour : Base, IEscapeClickHandler {
        private string ModuleName {
            get { return name.Replace("(Clone)", string.Empty).Trim(); }
        }

        protected void Awake() {
            Util.CallMethod(ModuleName, "Awake", gameObject);
        }

        protected void Start() {
            Util.CallMethod(ModuleName, "Start");
        }

        protected void OnDestroy() {
            Util.CallMethod(ModuleName, "OnDestroy");
        }

        /// <summary>
        /// True when the Lua side answers true, so the back key closed the panel.
        /// </summary>
        public bool OnEscapeClick() {
            object[] results = Util.CallMethod(ModuleName, "OnEscapeClick");
            return results != null && results.Length > 0 && results[0] is bool && (bool)results[0];
        }
    }
}
