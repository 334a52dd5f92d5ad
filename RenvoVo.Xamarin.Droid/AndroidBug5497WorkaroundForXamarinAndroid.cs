/*
 * With AdjustPan and a full-screen layout Android does not shrink the content when the soft
 * keyboard shows (Android issue 5497). This resizes the activity's content view to the visible
 * frame on each global layout, so entries under the keyboard stay reachable.
 */
using Android.App;
using Android.Graphics;
using Android.Widget;

namespace RenvoVo.Xamarin.Droid
{
    public class AndroidBug5497WorkaroundForXamarinAndroid
    {
        readonly Android.Views.View mChildOfContent;
        readonly FrameLayout.LayoutParams frameLayoutParams;
        int usableHeightPrevious;

        public static void assistActivity(Activity activity)
        {
            new AndroidBug5497WorkaroundForXamarinAndroid(activity);
        }

        AndroidBug5497WorkaroundForXamarinAndroid(Activity activity)
        {
            var content = (FrameLayout)activity.FindViewById(Android.Resource.Id.Content);
            mChildOfContent = content.GetChildAt(0);
            mChildOfContent.ViewTreeObserver.GlobalLayout += (sender, e) => PossiblyResizeChildOfContent();
            frameLayoutParams = (FrameLayout.LayoutParams)mChildOfContent.LayoutParameters;
        }

        void PossiblyResizeChildOfContent()
        {
            int usableHeightNow = ComputeUsableHeight();
            if (usableHeightNow != usableHeightPrevious)
            {
                int usableHeightSansKeyboard = mChildOfContent.RootView.Height;
                int heightDifference = usableHeightSansKeyboard - usableHeightNow;

                // A difference above a quarter of the screen means the keyboard is showing.
                frameLayoutParams.Height = heightDifference > usableHeightSansKeyboard / 4
                    ? usableHeightSansKeyboard - heightDifference
                    : usableHeightSansKeyboard;

                mChildOfContent.RequestLayout();
                usableHeightPrevious = usableHeightNow;
            }
        }

        int ComputeUsableHeight()
        {
            var r = new Rect();
            mChildOfContent.GetWindowVisibleDisplayFrame(r);
            return r.Bottom - r.Top;
        }
    }
}
