using UnityEngine;

namespace ChartboostSDK 
{
/// <summary>
/// Status bar.
/// </summary>
	public enum CBStatusBarBehavior
	{
		/// <summary>
		/// The following members get 1 and 2.
		/// </summary>
		Ignore = 0,
		RespectButtons,
		Respect
	};

/// <summary>
/// Level statuses.
/// </summary>
	public enum CBLevelType
	{
		/// <summary>
		/// Numbering starts at 1, so CURRENT_AREA is 2 through OTHER_NONSEQUENTIAL at 5; reordering
		/// changes these values.
		/// </summary>
		HIGHEST_LEVEL_REACHED = 1,
		CURRENT_AREA, 
		CHARACTER_LEVEL, 
		OTHER_SEQUENTIAL, 
		OTHER_NONSEQUENTIAL
	};

/// <summary>
/// Indicates what went wrong during a Manual Click Handling (MCH)
/// </summary>
/// <remarks>
/// <see cref="CBClickError.UriInvalid"/> and <see cref="CBClickError.UriUnrecognized"/> might be indicative of an error on
/// Chartboost's campaign configuration side
/// <see cref="CBClickError.AgeGateFailure"/> is the result of an age gate failure
/// <see cref="CBClickError.Internal"/> is an internal error
/// </remarks>
	public enum CBClickError
	{
		UriInvalid = 0,
		UriUnrecognized,
		AgeGateFailure,
		Internal 
	}
}
