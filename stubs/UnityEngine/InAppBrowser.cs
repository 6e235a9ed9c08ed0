// Stand-in for the InAppBrowser plugin (the in-app web view the sign-in page opens in). Nothing is shown:
// OpenURL raises Opened with the address; what the sign-in page does with it comes with the start (stubs/Player).
using System;

public class InAppBrowser
{
    public struct EdgeInsets
    {
        public int top, bottom, left, right;

        public EdgeInsets(int top, int bottom, int left, int right) { this.top = top; this.bottom = bottom; this.left = left; this.right = right; }
    }

    public struct DisplayOptions
    {
        public EdgeInsets insets;
        public bool setLoadWithOverviewMode;
        public bool shouldStickToLandscape;
    }

    public static event Action<string> Opened;

    public static void OpenURL(string url, DisplayOptions displayOptions) => Opened?.Invoke(url);

    public static void ClearCache() { }

    public static void CloseBrowser() { }
}
