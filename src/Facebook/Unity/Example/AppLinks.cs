/*
 * Draws a menu button that requests the app link and, on mobile only, one that fetches deferred
 * app link data; both results go to HandleResult.
 */
namespace Facebook.Unity.Example
{
    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Get App Link"))
            {
                FB.GetAppLink(this.HandleResult);
            }

            if (Constants.IsMobile)
            {
                if (this.Button("Fetch Deferred App Link"))
                {
                    FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
                }
            }
        }
    }
}
