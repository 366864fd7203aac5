/*
 * Stand-in for the native plugin (VoxelBusters.NativePlugins and VoxelBusters.Utility), which
 * cannot be had here: toast, share sheet, billing store and rate-my-app print what the device would
 * show. The store answers unpaid to every purchase. At the end, the bare types the demo classes
 * declare.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.NativePlugins {
    public enum eToastMessageLength { SHORT, LONG }

    public enum eShareOptions { }

    public interface IRateMyAppDelegate {
        bool CanShowRateMyAppDialog ();
        void OnBeforeShowingRateMyAppDialog ();
    }

    public class BillingProduct {
        public string Name;
        public string ProductIdentifier;
        public float Price;

        public string LocalizedPrice {
            get { return Price.ToString ("0.00", CultureInfo.InvariantCulture) + " ₽"; }
        }
    }

    public class ShareSheet {
        public string Text;
        public string URL;
        public eShareOptions[] ExcludedShareOptions;
        internal bool HasScreenShot;

        public void AttachScreenShot () {
            HasScreenShot = true;
        }
    }

    public class Billing {
        // The store answers a request on a later frame.
        public static event Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent;

        public void RequestForBillingProducts (BillingProduct[] products) {
            Engine.NextFrame.Add (() => DidFinishRequestForBillingProductsEvent?.Invoke (products, null));
        }

        public BillingProduct GetStoreProduct (string productIdentifier) {
            return NPSettings.Billing.Products.FirstOrDefault (p => p.ProductIdentifier == productIdentifier);
        }

        public void BuyProduct (BillingProduct product) {
            Engine.Print ("billing: " + product?.Name + " not paid (the store stand-in answers unpaid)");
        }
    }

    public static class NPBinding {
        public static readonly Billing Billing = new Billing ();

        public static class UI {
            public static void ShowToast (string message, eToastMessageLength length) {
                Engine.Print ("toast: " + message);
            }

            public static void SetPopoverPointAtLastTouchPosition () { }
        }

        public static class Sharing {
            public static void ShowView (ShareSheet sheet) {
                Engine.Print ("share: " + sheet.Text + " | " + sheet.URL + (sheet.HasScreenShot ? " | screenshot attached" : ""));
            }
        }

        public static class Utility {
            public static class RateMyApp {
                public static IRateMyAppDelegate Delegate;

                // What the plugin does at launch: the delegate allows and prepares the dialog.
                public static void AskForReview () {
                    if (Delegate != null && !Delegate.CanShowRateMyAppDialog ())
                        return;
                    Delegate?.OnBeforeShowingRateMyAppDialog ();
                    Engine.Print ("rate dialog: " + NPSettings.Utility.RateMyApp.Message);
                }
            }
        }
    }

    // The plugin's settings, which the scene sets.
    public static class NPSettings {
        public static class Billing {
            public static BillingProduct[] Products = new BillingProduct[0];
        }

        public static class Utility {
            public static class RateMyApp {
                public static string Message = "Rate this app";
            }
        }
    }

    public class NPDisabledFeatureDemo : MonoBehaviour { }
    public class AddressBookContact { }
    public class Leaderboard { }
    public enum eLeaderboardTimeScope { }
    public enum NotificationType { }
}

namespace VoxelBusters.Utility {
    public class GUIScrollView { }

    public sealed class EnumMaskFieldAttribute : Attribute {
        public EnumMaskFieldAttribute (Type type) { }
    }
}
