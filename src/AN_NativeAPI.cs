#region using directives

using UnityEngine;

#endregion


/// <summary>
/// Values are the implicit 0 and 1, so reordering the members changes what an int maps to.
/// </summary>
public enum AN_CameraCaptureType {
    Thumbnail,
    FullSizePhoto
}

/// <summary>
/// Explicit codes let a raw integer result be cast straight to this enum, so they must stay
/// unchanged.
/// </summary>
public enum AN_LicenseRequestResult {
	RESULT_LICENSED = 0x0,
    RESULT_RETRY = 0x1,
    RESULT_NOT_LICENSED = 0x2,
    ERROR_CHECK_IN_PROGRESS = 0x3,
    ERROR_INVALID_PACKAGE_NAME = 0x4,
    ERROR_INVALID_PUBLIC_KEY = 0x5,
    ERROR_MISSING_PERMISSION = 0x6,
    ERROR_NON_MATCHING_UID = 0x7,
    ERROR_NOT_MARKET_MANAGED = 0x8,
    ERROR_UNKNOWN = 0x9
}

public enum AN_PlusBtnSize {
    SIZE_SMALL = 0x0,
    SIZE_MEDIUM = 0x1,
    SIZE_TALL = 0x2,
    SIZE_STANDARD = 0x3
}

public enum AN_PlusBtnAnnotation {
    ANNOTATION_NONE = 0x0,
    ANNOTATION_BUBBLE = 0x1,
    ANNOTATION_INLINE = 0x2
}

/// <summary>
/// These values match Android's Activity result constants, where RESULT_OK is -1 and
/// RESULT_CANCELED is 0.
/// </summary>
public enum AdroidActivityResultCodes {
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1
}

public enum AndroidDialogResult {
	YES = 0,
	NO = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4,
	CLOSED = 5
}

public enum AndroidCameraImageFormat {
	JPG = 0,
	PNG = 1
}

/// <summary>
/// Months are zero-based as in java.util.Calendar: JANUARY is 0 and DECEMBER is 11.
/// </summary>
public enum AndroidMonth {
	JANUARY = 0,
	FEBRUARY = 1,
	MARCH = 2,
	APRIL = 3,
	MAY = 4,
	JUNE = 5,
	JULY = 6,
	AUGUST = 7,
	SEPTEMBER = 8,
	OCTOBER = 9,
	NOVEMBER = 10,
	DECEMBER = 11
}

/// <summary>
/// Numbering starts at 1, so default(GADBannerSize) is 0 and names no member.
/// </summary>
public enum GADBannerSize {
	/// <summary>
	/// A banner without any bounds.
	/// </summary>
	BANNER = 1,
	/// <summary>
	/// A device-dependent banner sized to fit the screen.
	/// </summary>
	SMART_BANNER = 2,
	/// <summary>
	/// A 468x60 pixel (density-independent pixel) banner.
	/// </summary>
	FULL_BANNER = 3,
	/// <summary>
	/// A 728x90 pixel (density-independent pixel) banner.
	/// </summary>
	LEADERBOARD = 4,
	/// <summary>
	/// A 300x250 pixel (density-independent pixel) medium-sized banner.
	/// </summary>
	MEDIUM_RECTANGLE = 5
}

public enum GADInAppResolution {
	/// <summary>
	/// The resolution was successful.
	/// </summary>
	RESOLUTION_SUCCESS = 0,
	/// <summary>
	/// The resolution was a failure.
	/// </summary>
	RESOLUTION_FAILURE = 1,
	/// <summary>
	/// The resolution evoked an invalid product.
	/// </summary>
	RESOLUTION_INVALID_PRODUCT = 2,
	/// <summary>
	/// The resolution was cancelled.
	/// </summary>
	RESOLUTION_CANCELLED = 3
}

public enum GK_InviteRecipientResponse {
	/** Invite accepted. */
	Accepted = 0,
	/** Invite declined. */
	Declined = 1,
	/** Invite failed to send. */
	Failed = 2,
	/** The user is not compatible with this game. */
	Incompatible = 3,
	/** Unable to connect to the other player. */
	UnableToConnect = 4,
	/** The other player did not respond in a timely manner. */
	NoAnswer = 5
}


/// <summary>
/// GLOBAL is listed first but FRIENDS is 0, so an uninitialized field defaults to FRIENDS.
/// </summary>
public enum GK_CollectionType
{
	GLOBAL = 1,
	FRIENDS = 0
}
