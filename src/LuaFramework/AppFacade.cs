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
        /// 框架初始命令准备
        /// </summary>
        protected override void InitFramework() {
            base.InitFramework();
            // START_UP must be registered here before StartUp sends it.
            RegisterCommand(NotiConst.START_UP, typeof(StartUpCommand));
        }

        /// <summary>
        /// 启动框架
        /// </summary>
        public void StartUp() {
            // Unregisters START_UP right after sending it, so later sends find no command
            // registered by this class.
            SendMessageCommand(NotiConst.START_UP);
            RemoveMultiCommand(NotiConst.START_UP);
        }
    }
}
