using System.Windows;
using System.Windows.Shell;

namespace Shared.Helpers
{
    public static class WindowHelpers
    {
        /// <summary>
        /// Replaces the system frame with a custom chrome. The caption strip still drags the
        /// window; the window's content stays hit-testable inside it, so its controls take input.
        /// </summary>
        public static void PrepareCustomWindowChrome(Window window)
        {
            WindowChrome.SetWindowChrome(window, new WindowChrome
            {
                CaptionHeight = SystemParameters.CaptionHeight,
                GlassFrameThickness = new Thickness(0),
                UseAeroCaptionButtons = false
            });

            if (window.Content is IInputElement content)
            {
                WindowChrome.SetIsHitTestVisibleInChrome(content, true);
            }
        }
    }
}
