/// <summary>
/// Holds the sound clip paths passed to AudioManager.Instance.PlaySoundEffect, as SoundView does,
/// grouped by the folder written before the slash. Every member is a const string, so callers read
/// them through the type name and each value is compiled into the code that uses it; changing a
/// path means rebuilding whatever references it. Paths carry a folder and a clip name with no file
/// extension.
/// </summary>
public class SoundConifgs {
	public const string Sound_Pop_Up_Open = "UI/pop_up_open";
	public const string Sound_Pop_Up_Close = "UI/pop_up_close";
	public const string Sound_ClickBtn = "UI/button";
	public const string Sound_Camera = "UI/camera4";
	/// <summary>
	/// Same clip name as Sound_Shiny, but in the UI folder rather than Spa, so the two constants
	/// are different paths.
	/// </summary>
	public const string Sound_ToolFinish = "UI/shiny";
	public const string Sound_LevelFinish = "UI/magicfinish";
	public const string Sound_LevelFailed = "UI/Menu_FailError09";
	public const string Sound_RopeSwing = "UI/RopeSwing";
	public const string Sound_ToolDoneIcon = "UI/pencil";
	public const string Sound_Heart = "UI/heart";
	/// <summary>
	/// Same clip name as Sound_SelectTool, but under UI instead of Tools.
	/// </summary>
	public const string Sound_Button = "UI/button36";

	//首页
	public const string Sound_Logo = "HomePage/hannah01";
	/// <summary>
	/// The two home page constants end in consecutive clip numbers, 01 and 02.
	/// </summary>
	public const string Sound_PlayVoice = "HomePage/hannah02";

	//故事
	public const string Sound_Book = "Story/book";
	/// <summary>
	/// Story constants 1 to 5 map in order to consecutive clip numbers 03 to 07.
	/// </summary>
	public const string Sound_Story1 = "Story/hannah03";
	public const string Sound_Story2 = "Story/hannah04";
	public const string Sound_Story3 = "Story/hannah05";
	public const string Sound_Story4 = "Story/hannah06";
	public const string Sound_Story5 = "Story/hannah07";

	//桌面
	public const string Sound_ClickLevel = "Map/hd_fx_sys_itemplus";
	public const string Sound_Walk = "Map/walk";
	public const string Sound_Magicintro = "Map/magicintro";

	//通用
	public const string Sound_SelectTool = "Tools/button36";
	public const string Sound_HdfxPopup = "Tools/hd_fx_sys_popup";
	public const string Sound_Didi = "Tools/didi";
	public const string Sound_Blanket = "Tools/blanket";

	//体能
	public const string Sound_Voice08 = "Training/hannah08";
	/// <summary>
	/// Each voice constant carries the number of its clip, even though declaration order differs
	/// from numeric order (13 and 16 come before 12).
	/// </summary>
	public const string Sound_Voice09 = "Training/hannah09";
	public const string Sound_Voice10 = "Training/hannah10";
	public const string Sound_Voice11 = "Training/hannah11";
	public const string Sound_Running = "Training/running";
	public const string Sound_Voice13 = "Training/hannah13";
	public const string Sound_Voice16 = "Training/hannah16";
	public const string Sound_Voice12 = "Training/hannah12";
	public const string Sound_Voice14 = "Training/hannah14";
	public const string Sound_Voice15 = "Training/hannah15";
	public const string Sound_Great = "Training/great";
	public const string Sound_Perfect = "Training/perfect";
	public const string Sound_Amazing = "Training/amazing";
	public const string Sound_Goodjob = "Training/good_job";
	public const string Sound_Jump = "Training/jump";
	public const string Sound_Voice17 = "Training/hannah17";
	/// <summary>
	/// Not the same as Sound_Countdown, which points into the Spa folder.
	/// </summary>
	public const string Sound_ShortCountdown = "Training/ShortCountdown";

	//美焦
	public const string Sound_Voice18 = "Spa/hannah18";
	public const string Sound_Voice19 = "Spa/hannah19";
	public const string Sound_EyebrowUse = "Spa/eyebrow_use";
	public const string Sound_Voice20 = "Spa/hannah20";
	public const string Sound_Ouch = "Spa/ouch";
	public const string Sound_Squeeze = "Spa/squeeze";
	public const string Sound_Voice21 = "Spa/hannah21";
	public const string Sound_Voice22 = "Spa/hannah22";
	public const string Sound_CreamUse = "Spa/cream_use";
	public const string Sound_Voice23 = "Spa/hannah23";
	public const string Sound_EyebrowclipUse = "Spa/eyebrowclip_use";
	public const string Sound_Voice24 = "Spa/hannah24";
	public const string Sound_Wrong = "Spa/wrong";
	public const string Sound_Frying = "Spa/frying";
	public const string Sound_Fail = "Spa/fail";
	public const string Sound_Voice25 = "Spa/hannah25";
	public const string Sound_Voice26 = "Spa/hannah26";
	public const string Sound_Countdown = "Spa/countdown";
	public const string Sound_Shiny = "Spa/shiny";
	public const string Sound_Umbrella = "Spa/umbrella";

	//美塑
	public const string Sound_Voice27 = "Makeup/hannah27";
	/// <summary>
	/// Makeup voices alternate with the sound of the tool used between them.
	/// </summary>
	public const string Sound_Voice28 = "Makeup/hannah28";
	public const string Sound_Endoscope = "Makeup/endoscope_nose_pick";
	public const string Sound_Voice29 = "Makeup/hannah29";
	public const string Sound_LipUse = "Makeup/lip_use";
	public const string Sound_Voice30 = "Makeup/hannah30";
	public const string Sound_EyelinerUse = "Makeup/eyeliner_use";
	public const string Sound_Voice31 = "Makeup/hannah31";
	public const string Sound_Eyelash_use = "Makeup/eyelash_use";
	public const string Sound_Voice32 = "Makeup/hannah32";
	public const string Sound_Colorspray_use = "Makeup/colorspray_use";
	public const string Sound_Voice33 = "Makeup/hannah33";

	//购物
	public const string Sound_Voice34 = "Shopping/hannah34";
	public const string Sound_Voice35 = "Shopping/hannah35";
	public const string Sound_Voice36 = "Shopping/hannah36";
	public const string Sound_Voice37 = "Shopping/hannah37";

	//社交
	public const string Sound_Voice38 = "CheerLead/hannah38";
	public const string Sound_Voice39 = "CheerLead/hannah39";
	public const string Sound_Fly = "CheerLead/fly";
	/// <summary>
	/// The two filter icon clips differ only in their trailing number.
	/// </summary>
	public const string Sound_Filtericon8 = "CheerLead/select_filtericon8";
	public const string Sound_Filtericon2 = "CheerLead/select_filtericon2";
	public const string Sound_Voice40 = "CheerLead/hannah40";
	public const string Sound_Voice41 = "CheerLead/hannah41";
	public const string Sound_Scott1 = "CheerLead/scott1";
	public const string Sound_Scott2 = "CheerLead/scott2";
	public const string Sound_Voice42 = "CheerLead/hannah42";
	public const string Sound_Voice43 = "CheerLead/hannah43";
	public const string Sound_Voice44 = "CheerLead/hannah44";
	public const string Sound_Voice45 = "CheerLead/hannah45";
	public const string Sound_Voice46 = "CheerLead/hannah46";


	/// <summary>
	/// Instances hold no state because every member is const.
	/// </summary>
	public SoundConifgs () {
	}
}
