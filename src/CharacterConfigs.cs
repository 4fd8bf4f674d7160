/// <summary>
/// Holds string names for character states, wearable slots and atlas files, with static helpers
/// that turn a level index into a prefab name, and a wear type and item id into a slot name, atlas
/// path or item name. None of the helpers throws on bad input: out-of-range or unknown values give
/// an empty string or array.
/// </summary>
public class CharacterConfigs
{
    /// <summary>
    /// String names for character states; each value is distinct.
    /// </summary>
    public const string Blower = "blower";
    public const string Carry = "carry";
    public const string CarryAndJump = "carryandjump";
    public const string CarryAndJump2 = "carryandjump2";
    public const string Default = "default";
    public const string DefaultStatic = "default2";
    public const string DefaultCloseMouth = "default3";
    public const string Dizzy = "dizzy";
    public const string Dizzy2 = "dizzy2";
    public const string Eat = "eat";
    public const string Happy = "happy";
    public const string Left1 = "left_1";
    public const string Left2 = "left_2";
    public const string Right1 = "right_1";
    public const string Right2 = "right_2";
    public const string Scare = "scare";
    public const string Seefood = "seefood";
    public const string Sleep = "sleep";
    public const string TakeHeight = "takeheight";
    public const string Trying = "trying";
    public const string Walk = "walk";
    public const string Walkandsit = "walkandsit";
    public const string Walkandsit2 = "walkandsit2";

    // 换装
    public enum WearType
    {
        /// <summary>
        /// None has no slot, atlas or item name: every helper below returns an empty string or
        /// empty array for it.
        /// </summary>
        None,
        Hat,
        Clothes,
        Decoration
    }

    // 穿戴
    public const string Hat = "hat_1"; // 帽子
    public const string Clothes = "cloth_1"; // 衣服
    public const string Glasses = "decoration_2"; // 眼镜
    public const string Bowknot = "decoration_3"; // 蝴蝶结
    public const string SmallNecklace = "decoration_6"; // 项链
    public const string BigNecklace = "decoration_7"; // 项链

    /// <summary>
    /// Paths of the three atlases, one per wear type, returned by getAtlasAssetFile.
    /// </summary>
    public const string ClothesAtlasAssetFile = "clothes/cloth_Atlas";
    public const string HatsAtlasAssetFile = "hats/hat_Atlas";
    public const string DecosAtlasAssetFile = "decoretions/decoration_Atlas";

    /// <summary>
    /// Indexed by level number; all six entries name the same prefab, so any level from 0 to 5
    /// loads common_character.
    /// </summary>
    public static string[] CharacterInLevels = new string[]{ "common_character",
                                                             "common_character",
                                                             "common_character",
                                                             "common_character",
                                                             "common_character",
                                                             "common_character"};

    /// <summary>
    /// Out-of-range levels are logged and give string.Empty, for example level 6 or -1;
    /// CharacterController checks for that before loading.
    /// </summary>
    public static string getPrefabByLevel(int level)
    {
        if (level < 0 || level >= CharacterInLevels.Length)
        {
            UnityEngine.Debug.Log("level not found :" + level);
            return string.Empty;
        }
        return CharacterInLevels[level];
    }

    /// <summary>
    /// Hats and clothes each have one slot and ignore wearId. Decorations are split by id: 5 or any
    /// other id below 18 goes to decoration_2, 18 and 19 go to decoration_3, 20 and 21 go to
    /// decoration_6, and 22 and above go to decoration_7.
    /// </summary>
    public static string getSlotName(WearType wearType, int wearId)
    {
        if (wearType == WearType.Hat)
        {
            return Hat;
        }
        else if (wearType == WearType.Clothes)
        {
            return Clothes;
        }
        else if (wearType == WearType.Decoration)
        {
            if (wearId < 18)
            {
                return Glasses;
            }
            else if (wearId < 20)
            {
                return Bowknot;
            }
            else if (wearId < 22)
            {
                return SmallNecklace;
            }
            else
            {
                return BigNecklace;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Lists every slot a wear type can use; decorations come in the order glasses, bowknot, small
    /// necklace, big necklace, matching the id ranges of getSlotName.
    /// </summary>
    public static string[] getSlotNames(WearType wearType)
    {
        if (wearType == WearType.Hat)
        {
            return new string[] { Hat };
        }
        else if (wearType == WearType.Clothes)
        {
            return new string[] { Clothes };
        }
        else if (wearType == WearType.Decoration)
        {
            return new string[] { Glasses, Bowknot, SmallNecklace, BigNecklace };
        }

        return new string[0];
    }

    public static string getAtlasAssetFile(WearType wearType)
    {
        string atlasAssetFile = string.Empty;
        switch (wearType)
        {
            case WearType.Clothes:
                atlasAssetFile = ClothesAtlasAssetFile;
                break;
            case WearType.Hat:
                atlasAssetFile = HatsAtlasAssetFile;
                break;
            case WearType.Decoration:
                atlasAssetFile = DecosAtlasAssetFile;
                break;
        }
        return atlasAssetFile;
    }

    /// <summary>
    /// Builds an item name from a prefix and the id with no range check; for example, Clothes with
    /// id 3 gives cloth_3.
    /// </summary>
    public static string getWearPath(WearType wearType, int id)
    {
        string wearpath = string.Empty;

        switch (wearType)
        {
            case WearType.Clothes:
                wearpath = "cloth_" + id;
                break;
            case WearType.Hat:
                wearpath = "hat_" + id;
                break;
            case WearType.Decoration:
                wearpath = "decoration_" + id;
                break;
        }

        return wearpath;
    }
}
