/// <summary>
/// Application 정의 하는 곳
/// </summary>
public class AppDef {

	// 언어 버전
	public static string		LANGUAGE				= "Korean";
	
	/// <summary>
	/// A const, so any branch testing this flag is fixed at compile time; changing it needs a
	/// rebuild, unlike the static fields here.
	/// </summary>
	public const bool 			USE_ASSET_BUNDLE 		= false;
	// { 무료 버전

	public static bool			FREE_VERSION			= false;

	// }

	public static EStore		STORE_TYPE				= EStore.GOOGLE;

	// { 해상도

	public const float 			WIDTH					= 1280f;
	/// <summary>
	/// Together with WIDTH this is a 16:9 reference size, 1280 / 720 ≈ 1.78.
	/// </summary>
	public const float 			HEIGHT					= 720f;

	// }

	// { STORE URL ====================

	// 앱 스토어 URL
	public const string 		STORE_URL				= "https://play.google.com/store/apps/details?id=com.example.darkwarrior";
	public const string 		STORE_ADV_URL			= "https://play.google.com/store/apps/details?id=com.example.darkwarriorAdv";
	public const string 		APPLE_STORE_URL			= "https://itunes.apple.com/app/darkwarrior/idAPPLE_APP_ID";
	public const string 		APPLE_STORE_ADV_URL		= "https://itunes.apple.com/app/darkwarrior/idAPPLE_ADV_APP_ID";
	public const string 		FACEBOOK_URL			= "https://www.facebook.com/example-game-page/";
	public const string 		ONESTORE_URL			= "http://m.onestore.co.kr/mobilepoc/apps/appsDetail.omp?prodId=ONESTORE_PRODUCT_ID";
	
	public const string 		NAVER_CAFE_URL			= "http://cafe.naver.com/example-cafe";
	public const string 		EMAIL					= "support@mail.example";
	public const string 		SUBJECT					= "[DarkWarrior]BugReport";
	/// <summary>
	/// Empty, so a bug-report mail opens with only the subject filled in.
	/// </summary>
	public const string 		BODY					= "";
	
	// }

	// { 프레임 레이트

	// 최대 프레임
	public static int			FRAME_RATE				= 60;
	// 에니메이션 최대 프레임
	public static float			ANI_FRAME_RATE			= 30.0F;

	// }

	// { 광고 페널티

	// 초반에 광고가 나오기까지 3분 지연
	public static float			FRONT_ADS_WAIT_TIME		= 3 * 60f;
	// 유니티 광고가 나오기까지 10분 지연
	public static float			UNITY_ADS_WAIT_TIME		= 10f * 60f;
	// 유니티 광고 총 10회
	public static int 			UNITY_ADS_TODAY_SIZE 	= 10;
	/// <summary>
	/// Kept separate from UNITY_ADS_TODAY_SIZE so the two daily limits can differ; both are 10 now.
	/// </summary>
	public static int			UNITY_ADS_LUBY_TODAY_SIZE = 10;

	// }

	public enum					EStore					{ GOOGLE, SAMSUNG, AMAZON, ONE }
}
