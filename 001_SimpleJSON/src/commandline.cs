/*
 * On startup reads the process command line and, through the Windows user32 API, replaces the
 * style of the foreground window with one fixed value. When the window position and size are given
 * on the command line, it also moves and resizes that window.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class commandline : MonoBehaviour {
        const uint SWP_SHOWWINDOW = 0x0040;
        const int GWL_STYLE = -16;
        const int WS_BORDER = 1; 
        [DllImport("user32.dll")]
        static extern System.IntPtr SetWindowLong(System.IntPtr hwnd, int _nIndex, int dwNewLong);
        [DllImport("user32.dll")]
        static extern bool SetWindowPos(System.IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        [DllImport("user32.dll")]
        static extern System.IntPtr GetForegroundWindow();

        public string[] arguments;
        private Rect screenPosition;

        public TextMesh textMesh;

        void Awake()
        {
            arguments = System.Environment.GetCommandLineArgs();
            // Four numbers after the executable path give x, y, width and height; with fewer,
            // the window keeps its place and size.
            if (arguments.Length > 4)
            {
                // int.Parse throws on any non-numeric argument among these four, which stops the
                // rest of Awake, including the style change.
                screenPosition = new Rect(int.Parse(arguments[1]), int.Parse(arguments[2]), int.Parse(arguments[3]), int.Parse(arguments[4]));
            }        
            // The style change happens whatever the number of arguments.
            SetWindowLong(GetForegroundWindow(), GWL_STYLE, WS_BORDER);
            if (arguments.Length > 4)
            {
                bool isSetWindowPosSucceed = SetWindowPos(GetForegroundWindow(), 0, (int)screenPosition.x, (int)screenPosition.y, (int)screenPosition.width, (int)screenPosition.height, SWP_SHOWWINDOW);
            }
        }
}
