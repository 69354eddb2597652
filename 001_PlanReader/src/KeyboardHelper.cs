using System.Runtime.InteropServices;

namespace PlanReader
{
    public class KeyboardHelper
    {
        public enum VirtualKeyStates : int
        {
            VK_SHIFT = 0x10,
            VK_ESCAPE = 0x1B,
            VK_LSHIFT = 0xA0
        }

        [DllImport("user32.dll")]
        static extern short GetKeyState(VirtualKeyStates nVirtKey);

        /// <summary>
        /// The high bit of the key state is set while the key is down.
        /// </summary>
        public static bool IsKeyPressed(VirtualKeyStates testKey)
        {
            return (GetKeyState(testKey) & 0x8000) != 0;
        }
    }
}
