namespace LuaFramework {
    public class AppFacade : Facade {
        private static AppFacade _instance;

        public AppFacade() {

        }

        public static AppFacade Instance {
            get {
                if (_instance == null) { _instance = new AppFacade(); }
                return _instance;
            }
        }

        /// <summary>
        /// 启动框架
        /// </summary>
        public void StartUp() {
            // Each start of the game starts the framework (a host may start the game again in one
            // process): START_UP is registered for this send only, so other sends find no command.
            RegisterCommand(NotiConst.START_UP, typeof(StartUpCommand));
            SendMessageCommand(NotiConst.START_UP);
            RemoveMultiCommand(NotiConst.START_UP);
        }
    }
}
