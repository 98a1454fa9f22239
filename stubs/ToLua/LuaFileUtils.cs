// Stand-in for tolua's LuaFileUtils: what a Lua state's require reads a script through; the game sets its own loader as the instance.
using System.IO;

namespace LuaInterface
{
    public class LuaFileUtils
    {
        protected static LuaFileUtils instance;

        public static LuaFileUtils Instance
        {
            get
            {
                if (instance == null)
                    instance = new LuaFileUtils();
                return instance;
            }
        }

        // The script's bytes, or null when there is no such script; by default a file at that path.
        public virtual byte[] ReadFile(string fileName)
        {
            return File.Exists(fileName) ? File.ReadAllBytes(fileName) : null;
        }
    }
}
