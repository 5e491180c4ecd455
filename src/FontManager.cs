/*
 * Loads number-font sprites and their resource names, and maps element codes to sprites and icon
 * names. Awake keeps the object across scene loads and loads a hint prefab from Resources when
 * none is assigned. Start fills static sprite and name arrays once, and later instances skip the
 * load because SpringFonts is no longer null. Most sets use index 0–9 for digits, 10 for a comma
 * and 11 for an x glyph. returnsprite and the icon methods take codes 0, 1, 2, 4, 8 and 16, while
 * nowYurushitoElement and ReturnSpriteName use 1 to 6.
 */
using UnityEngine;

public class FontManager : SingletonMonoBehaviour <FontManager>
{
    /// <summary>
    /// These arrays are static and shared by every instance, and Start fills them from Resources.
    /// </summary>
    [SerializeField]
    public static Sprite[] SpringFonts;
    [SerializeField]
    public static Sprite[] SummerFonts;
    [SerializeField]
    public static Sprite[] AutumnFonts;
    [SerializeField]
    public static Sprite[] WinterFonts;
    [SerializeField]
    public static Sprite[] MoonFonts;
    [SerializeField]
    public static Sprite[] ItemMathFonts;
    [SerializeField]
    public static Sprite[] ScoreFonts;
    [SerializeField]
    public static Sprite[] ComboFonts;
    /// <summary>
    /// Serves code 16 in returnsprite and code 6 in ReturnSpriteName.
    /// </summary>
    public static Sprite[] AllFonts;
    [SerializeField]
    public static Sprite[] ItemSprites;
    [SerializeField]
    public static Sprite[] AttackRateFonts;
    [SerializeField]
    public static Sprite comboFont;
    [SerializeField]
    public Sprite questionfont;
    [SerializeField]
    public GameObject debugfont;


    /// <summary>
    /// Each name array holds the resource name at the same index as its sprite array. MainFontsName
    /// and TurnFontsName have names only.
    /// </summary>
    public static string[] SpringFontsName;


    public static string[] SummerFontsName;
    public static string[] AutumnFontsName;
    public static string[] WinterFontsName;
    public static string[] MoonFontsName;
    public static string[] AllFontsName;
    
    public static string[] ItemMathFontsName;
    
    public static string[] ScoreFontsName;
    public static string[] ComboFontsName;
    public static string[] AttackRateFontsName;
    
    /// <summary>
    /// Both of Start's first two loops write it. The second loop writes the same names at 0–10, so
    /// index 11 stays "00_no_main_time_bar".
    /// </summary>
    public static string[] MainFontsName;
    public static string[] TurnFontsName;
    public static string comboFontName;
    public static string questionFontName;

	[SerializeField]
	public GameObject hintVector;
	[SerializeField]
	public GameObject numberBase;
	[SerializeField]
	public GameObject hintsprite;
	[SerializeField]
	public GameObject Itemvector;
	[SerializeField]
	public GameObject PostItemGrid;
    int Spring = 23;
    int Summer = 47;
    int Autumn = 11;
    int Winter = 35;
    int Moon = 102;
    int Combo = 123;
    int Score = 81;
    int AttackRate = 59;
    


	// Use this for initialization
	void Awake () {
        

        
        base.Awake();

        // The loaded sprites stay reachable across scene changes.
        DontDestroyOnLoad(gameObject);
        // The fallback runs only when nothing was assigned in the Inspector, and Resources.Load
        // gives null for a missing path.
        if (hintsprite == null)
        {
            hintsprite = Resources.Load("Common/hintsprite") as GameObject;
        }
        

	}
	
    void Start()
    {
        
        // The arrays are static, so this null check makes the load run once, even if a later
        // instance calls Start.
        if (SpringFonts==null)
        {
            

            // Item fonts have eleven entries with x at 10, while score and combo fonts have digits
            // only.
            SpringFonts = new Sprite[12];
            SummerFonts = new Sprite[12];
            AutumnFonts = new Sprite[12];
            WinterFonts = new Sprite[12];
            MoonFonts = new Sprite[12];
            AllFonts = new Sprite[12];
            ItemMathFonts = new Sprite[11];
            ScoreFonts = new Sprite[10];
            ComboFonts = new Sprite[10];
            AttackRateFonts = new Sprite[12];
            
            
            SpringFontsName = new string[12];
            SummerFontsName = new string[12];
            AutumnFontsName = new string[12];
            WinterFontsName = new string[12];
            MoonFontsName = new string[12];
            AllFontsName = new string[12];
            
            ItemMathFontsName = new string[11];
            ScoreFontsName = new string[10];
            ComboFontsName = new string[10];
            AttackRateFontsName = new string[12];
            
            MainFontsName = new string[12];
            TurnFontsName = new string[10];
            // Resources.Load returns null for a missing asset, so a missing sprite leaves a null
            // entry and no error.
            for (int i = 0; i < 12; i++)
            {
                if (i < 10)
                {
                    SpringFonts[i] = Resources.Load("00_no_spring_" + i, typeof(Sprite)) as Sprite;
                    SummerFonts[i] = Resources.Load("00_no_summer_" + i, typeof(Sprite)) as Sprite;
                    AutumnFonts[i] = Resources.Load("00_no_autumn_" + i, typeof(Sprite)) as Sprite;
                    WinterFonts[i] = Resources.Load("00_no_winter_" + i, typeof(Sprite)) as Sprite;
                    MoonFonts[i] = Resources.Load("00_no_moon_" + i, typeof(Sprite)) as Sprite;
                    AllFonts[i] = Resources.Load("00_no_all_" + i, typeof(Sprite)) as Sprite;
                    AttackRateFonts[i] = Resources.Load("00_no_charge_" + i, typeof(Sprite)) as Sprite;
                    
                    
                    SpringFontsName[i] = "00_no_spring_" + i;
                    SummerFontsName[i] = "00_no_summer_" + i;
                    AutumnFontsName[i] = "00_no_autumn_" + i;
                    WinterFontsName[i] = "00_no_winter_" + i;
                    MoonFontsName[i] = "00_no_moon_" + i;
                    AllFontsName[i] = "00_no_all_" + i;
                    
                    MainFontsName[i] = "00_no_main_" + i;
                    AttackRateFontsName[i] = "00_no_charge_" + i;
                    
                }
                else if (i == 10)
                {
                    SpringFonts[i] = Resources.Load("00_no_spring_comma", typeof(Sprite)) as Sprite;
                    SummerFonts[i] = Resources.Load("00_no_summer_comma", typeof(Sprite)) as Sprite;
                    AutumnFonts[i] = Resources.Load("00_no_autumn_comma", typeof(Sprite)) as Sprite;
                    WinterFonts[i] = Resources.Load("00_no_winter_comma", typeof(Sprite)) as Sprite;
                    MoonFonts[i] = Resources.Load("00_no_moon_comma", typeof(Sprite)) as Sprite;
                    AllFonts[i] = Resources.Load("00_no_all_comma", typeof(Sprite)) as Sprite;
                    AttackRateFonts[i] = Resources.Load("00_no_charge_comma", typeof(Sprite)) as Sprite;
                    SpringFontsName[i] = "00_no_spring_comma";
                    SummerFontsName[i] = "00_no_summer_comma";
                    AutumnFontsName[i] = "00_no_autumn_comma";
                    WinterFontsName[i] = "00_no_winter_comma";
                    MoonFontsName[i] = "00_no_moon_comma";
                    AllFontsName[i] = "00_no_all_comma";
                    MainFontsName[i] = "00_no_main_comma";
                    AttackRateFontsName[i] = "00_no_charge_comma";
                    
                }
                else
                {
                    SpringFonts[i] = Resources.Load("00_no_spring_x",typeof (Sprite)) as Sprite;
                    SummerFonts[i] = Resources.Load("00_no_summer_x", typeof(Sprite)) as Sprite;
                    AutumnFonts[i] = Resources.Load("00_no_autumn_x",typeof (Sprite)) as Sprite;
                    WinterFonts[i] = Resources.Load("00_no_winter_x", typeof(Sprite)) as Sprite;
                    MoonFonts[i] = Resources.Load("00_no_moon_x",typeof (Sprite)) as Sprite;
                    AllFonts[i] = Resources.Load("00_no_all_x",typeof (Sprite)) as Sprite;
                    AttackRateFonts[i] = Resources.Load("00_no_charge_x",typeof (Sprite)) as Sprite;
                    SpringFontsName[i] = "00_no_spring_x";
                    SummerFontsName[i] = "00_no_summer_x";
                    AutumnFontsName[i] = "00_no_autumn_x";
                    WinterFontsName[i] = "00_no_winter_x";
                    MoonFontsName[i] = "00_no_moon_x";
                    AllFontsName[i] = "00_no_all_x";
                    
                    MainFontsName[i] = "00_no_main_time_bar";
                    AttackRateFontsName[i] = "00_no_charge_x";

                }
            }

            // The item font has digits at 0–9 and x at 10.
            for (int i = 0; i < 11; i++)
            {
                if (i < 10)
                {
                    ItemMathFonts[i] = Resources.Load("00_no_item_" + i, typeof(Sprite)) as Sprite;
                    MainFontsName[i] = "00_no_main_" + i;
                    ItemMathFontsName[i] = "00_no_item_" + i;
                }
                else
                {
                    
                    ItemMathFonts[i] = Resources.Load("00_no_item_x",typeof (Sprite)) as Sprite;
                    MainFontsName[i] = "00_no_main_comma";
                    ItemMathFontsName[i] = "00_no_item_x";
                }
            }
            
            // Score, combo and turn sets cover the digits 0–9 only.
            for (int i = 0; i < 10; i++)
            {
                ScoreFonts[i] = Resources.Load("00_no_score_" + i, typeof(Sprite)) as Sprite;
                ComboFonts[i] = Resources.Load("00_no_combo_" + i, typeof(Sprite)) as Sprite;
                ScoreFontsName[i] = "00_no_score_" + i;
                ComboFontsName[i] = "00_no_combo_" + i;
                TurnFontsName[i] = "00_no_turn_" + i;
                
                
            }
            comboFont = Resources.Load("00_no_combo", typeof(Sprite)) as Sprite;
            comboFontName = "00_no_combo";
            questionFontName = "00_no_question";
            
        }

    }
	// Update is called once per frame
	void Update ()
    {
	}
    /// <summary>
    /// Picks a set by code: 0 moon, 1 spring, 2 summer, 4 autumn, 8 winter, 16 all, anything else
    /// spring. A FontMath outside 0–11 throws IndexOutOfRangeException, and before Start runs the
    /// arrays are null.
    /// </summary>
    public Sprite returnsprite(int playerelement, int FontMath)
    {
        switch (playerelement)
        {
            case 0:
                return MoonFonts[FontMath];
            case 1:
                return SpringFonts[FontMath];
            case 2:
                return SummerFonts[FontMath];
            case 4:
                return AutumnFonts[FontMath];
            case 8:
                return WinterFonts[FontMath];
            case 16:
                return AllFonts[FontMath];
            default:
                return SpringFonts[FontMath];
        }
        

    }
    /// <summary>
    /// Tests moon, spring, summer, autumn, then winter, and returns 6, 1, 2, 3 or 4 for the first
    /// match, otherwise 5. If a type passes several tests, the earliest in this order wins.
    /// </summary>
    public int nowYurushitoElement()
    {

        YurushitoData.YurushitoPlayerData data = Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData();
        if (data.isMoon(data.YurushitoType))
        {
            return 6;
        }
        else if (data.isSpring(data.YurushitoType))
        {
            return 1;
        }
        else if (data.isSummer(data.YurushitoType))
        {
            return 2;
        }
        else if (data.isAutumn(data.YurushitoType))
        {
            return 3;
        }
        else if (data.isWinter(data.YurushitoType))
        {
            return 4;
        }
        else {
            return 5;
        }
    }
  

    /// <summary>
    /// Maps 1 spring, 2 summer, 3 autumn, 4 winter, 5 moon, 6 all, anything else spring. For
    /// example, ReturnSpriteName(2, 10) gives "00_no_summer_comma".
    /// </summary>
    public string ReturnSpriteName(int playerelement, int FontMath)
    {
        switch (playerelement)
        {
            case 1:
                return SpringFontsName[FontMath];
            case 2:
                return SummerFontsName[FontMath];
            case 3:
                return AutumnFontsName[FontMath];
            case 4:
                return WinterFontsName[FontMath];
            case 5:
                return MoonFontsName[FontMath];
            case 6:
                return AllFontsName[FontMath];
            default:
                return SpringFontsName[FontMath];
        }


    }

    /// <summary>
    /// Code 0 has its own rarity icon, and an unlisted code such as 3 returns an empty string.
    /// </summary>
    public string GetYurushitoRareIcon(int element)
    {
        switch (element)
        {
            case 0:
                return "00_rare_nomal02";
            case 1:
                return "00_rare_spring_02";
            case 2:
                return "00_rare_summer_02";
            case 4:
                return "00_rare_autumn_02";
            case 8:
                return "00_rare_winter_02";
            case 16:
                return "00_rare_all_02";

            default:
        	return string.Empty ;
        }

    }

    /// <summary>
    /// Takes the same codes as GetYurushitoRareIcon, so 8 gives "00_typeicon_winter".
    /// </summary>
    public string GetYurushitoElementIcon(int element)
    {
        switch (element)
        {
            case 0:
                return "00_typeicon_nomal";
            case 1:
                return "00_typeicon_spring";
            case 2:
                return "00_typeicon_summer";
            case 4:
                return "00_typeicon_autumn";
            case 8:
                return "00_typeicon_winter";
            case 16:
                return "00_typeicon_all";

            default:
        	return string.Empty ;
        }

    }
}
