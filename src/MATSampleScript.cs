/*
 * Declares entry points of a native tracking library through DllImport and, on Awake, initialises
 * it with an advertiser id and key, enables callbacks to the Unity object and reports an install.
 * Each extern is resolved at runtime against the named native library, so a call throws
 * DllNotFoundException or EntryPointNotFoundException where that library is absent. Only three of
 * the declarations are called here. The rest are public statics that any script may call.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class MATSampleScript : MonoBehaviour
{
	/// <summary>
	/// Sequential layout keeps the fields in their declared order, so each array element reaches
	/// the native side as a C struct, and the string field is marshalled as a pointer to a native
	/// string.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct MATEventItem
	{
		public string item;
		public double unitPrice;
		public int quantity;
		public double revenue;
	}
	
	[DllImport ("mobileapptracker")]
	public static extern void initNativeCode(string advertiserId, string advertiserKey);
	
	[DllImport ("mobileapptracker")]
	public static extern void setCurrencyCode(string currencyCode);
	
	[DllImport ("mobileapptracker")]
	public static extern void setDebugMode(bool enable);
	
	[DllImport ("mobileapptracker")]
	public static extern void setPackageName(string packageName);
	
	[DllImport ("mobileapptracker")]
	public static extern void setSiteId(string siteId);
	
	[DllImport ("mobileapptracker")]
	public static extern void setTRUSTeId(string trusteId);
	
	[DllImport ("mobileapptracker")]
	public static extern void setUserId(string userId);
	
	[DllImport ("mobileapptracker")]
	public static extern void startAppToAppTracking(string targetAppId, string advertiserId, string offerId, string publisherId, bool shouldRedirect);
	
	/// <summary>
	/// The default parameter values apply only to C# callers. The native function always receives
	/// all four arguments, and a null currency arrives as a null pointer.
	/// </summary>
	[DllImport ("mobileapptracker")]
	public static extern void trackAction(string action, bool isId = false, double revenue = 0, string currencyCode = null);
	
	/// <summary>
	/// The native side gets only a pointer to items, so eventItemCount is how it learns the length,
	/// and a count above items.Length would read past the array.
	/// </summary>
	[DllImport ("mobileapptracker")]
	public static extern void trackActionWithEventItem(string action, bool isId, MATEventItem[] items, int eventItemCount, string refId, double revenue, string currency, int transactionState);
	
	[DllImport ("mobileapptracker")]
	public static extern int trackInstall();
	
	[DllImport ("mobileapptracker")]
	public static extern int trackUpdate();
	
	[DllImport ("mobileapptracker")]
	public static extern void trackInstallWithReferenceId(string refId);
	
	[DllImport ("mobileapptracker")]
	public static extern void trackUpdateWithReferenceId(string refId);
	
	[DllImport ("mobileapptracker")]
	public static extern void setAllowDuplicates(bool allowDuplicates);
	
	[DllImport ("mobileapptracker")]
	public static extern void setDelegate(bool enable);
	
	[DllImport ("mobileapptracker")]
	public static extern void setDeviceId(bool enable);
	
	[DllImport ("mobileapptracker")]
	public static extern void setOpenUDID(string open_udid);
	
	[DllImport ("mobileapptracker")]
	public static extern void setRedirectUrl(string redirectUrl);
	
	[DllImport ("mobileapptracker")]
	public static extern void setShouldAutoGenerateMacAddress(bool shouldAutoGenerate);
	
	[DllImport ("mobileapptracker")]
	public static extern void setShouldAutoGenerateODIN1Key(bool shouldAutoGenerate);
	
	[DllImport ("mobileapptracker")]
	public static extern void setShouldAutoGenerateOpenUDIDKey(bool shouldAutoGenerate);
	
	[DllImport ("mobileapptracker")]
	public static extern void setShouldAutoGenerateVendorIdentifier(bool shouldAutoGenerate);
	
	[DllImport ("mobileapptracker")]
	public static extern void setShouldAutoGenerateAdvertiserIdentifier(bool shouldAutoGenerate);
	
	[DllImport ("mobileapptracker")]
	public static extern void setUseCookieTracking(bool useCookieTracking);
	
	[DllImport ("mobileapptracker")]
	public static extern void setUseHTTPS(bool useHTTPS);
	
	[DllImport ("mobileapptracker")]
	public static extern void setAdvertiserIdentifier(string advertiserIdentifier);
	
	[DllImport ("mobileapptracker")]
	public static extern void setVendorIdentifier(string vendorIdentifier);
	
	/// <summary>
	/// The returned native char pointer is marshalled into a new managed string.
	/// </summary>
	[DllImport ("mobileapptracker")]
	public static extern string getSDKDataParameters();
	
	/// <summary>
	/// initNativeCode runs first so the later calls act on an initialised tracker, and the value
	/// returned by trackInstall is ignored.
	/// </summary>
	void Awake()
	{
		/* Initialize MAT */
		initNativeCode("YOUR_ADVERTISER_ID", "YOUR_ADVERTISER_KEY");
		
		/* Register the Unity object for callbacks, always enable delegate if you are implementing the below UnitySendMessage methods */
		setDelegate(true);
		
		/* Track Install onCreate of First Activity is recommended approach. Call trackInstall from this MonoBehavior or from an AddComponent on the main object.*/
		trackInstall();
	}
}
