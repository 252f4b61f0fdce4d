/// <summary>
/// Gives each item in the program a named integer ID, so other code can refer to an item by name
/// rather than by its raw number. The IDs fall into numeric bands by kind: the 3000s hold tools and
/// food, the 5000s clothing and armour, the 10000s furniture, the 11000s and 12000s crops and their
/// seeds, and the 16000s placed world objects such as nodes, trees and forageables. Within many
/// bands the last digits follow a shared order, such as a metal tier, so related IDs differ by a
/// fixed offset. The class has no state or behaviour, and each member is a const int. The compiler
/// copies each value into every place that uses it, so a changed number takes effect only in code
/// that is rebuilt.
/// </summary>
public class ItemID
{
    /// <summary>
    /// Farm animals take 13050 to 13055. This band sits just below the companion pets, which start
    /// at 13100, so the hundreds digit alone tells the two groups apart.
    /// </summary>
    public const int Cow = 13050;
    public const int Chicken = 13051;
    public const int Sheep = 13052;
    public const int BabyStump = 13053;
    public const int SilkMoth = 13054;
    public const int BabyGriffin = 13055;

    /// <summary>
    /// Companion pets form the unbroken run 13100 to 13114, fifteen entries. Adding a pet after
    /// Raccoon at 13115 keeps the run contiguous and stays below the pet accessories at 13200.
    /// </summary>
    public const int Dog = 13100;
    public const int Cat = 13101;
    public const int Bunny = 13102;
    public const int Frog = 13103;
    public const int Shiver = 13104;
    public const int Shark = 13105;
    public const int Smolder = 13106;
    public const int Nimbus = 13107;
    public const int Grimbus = 13108;
    public const int BabyTiger = 13109;
    public const int BabyDragon = 13110;
    public const int Unicorn = 13111;
    public const int Sprinkles = 13112;
    public const int MrSlither = 13113;
    public const int Raccoon = 13114;


    /// <summary>
    /// Pet accessories start a third band at 13200, after both the farm animals (1305x) and the
    /// pets (131xx).
    /// </summary>
    public const int PetLeash = 13200;
    public const int PetFood = 13201;

    /// <summary>
    /// RubyAmulet opens the 6000 band. The rings follow at 6100 and up, and the keepsakes at 6200
    /// and up.
    /// </summary>
    public const int RubyAmulet = 6000;

    //----------------------Clothing and Equipment------------------------
    public const int    MagicGirlDress1 = 5332;  // Red Dress
    /// <summary>
    /// This dress and the ones around it use 5332 to 5336 in the colour order Red, Green, Orange,
    /// Brown, Purple. The MagicShirt constants further down reuse exactly these five numbers in the
    /// same colour order, so either name gives the same item ID.
    /// </summary>
    public const int    MagicGirlDress2 = 5333;  // Green Dress
    public const int    MagicGirlDress3 = 5334;  // Orange Dress
    public const int    MagicGirlDress4 = 5335;  // Brown Dress
    public const int    MagicGirlDress5 = 5336;  // Purple Dress

    /// <summary>
    /// The 5700s hold gloves that sit outside the tiered 5600 gauntlets: BlackGloves is 5700,
    /// SparklingSunGloves 5701 and this one 5711.
    /// </summary>
    public const int    MagicGirlGloves = 5711;

    // Helmets
    public const int    WithergateMask      = 5100;
    
    /// <summary>
    /// The circlets take 5111 to 5115, inside the helmet band that WithergateMask opens at 5100.
    /// Each colour is given in the trailing comment, not in the name.
    /// </summary>
    public const int    CircletHat1         = 5111;  // Circlet With Blue Crystal
    public const int    CircletHat2         = 5112;  // Circlet With Yellow Crystal
    public const int    CircletHat3         = 5113;  // Circlet With Green Crystal
    public const int    CircletHat4         = 5114;  // Circlet With Magenta Crystal
    public const int    CircletHat5         = 5115;  // Circlet With Red Crystal

    /// <summary>
    /// Armour IDs encode slot and material. The hundreds give the slot (5000 helmet, 5200 chest,
    /// 5400 legs, 5600 gloves) and the last digit gives the material: Copper 0, Iron 1, Adamant 2,
    /// Mithril 3, Sunite 4, Gina 5, Sparkling Sun 6. For example, Adamant is digit 2, so its pieces
    /// are 5000+2, 5200+2, 5400+2 and 5600+2, which matches the four values listed here.
    /// </summary>
    public const int    AdamantHelmet       = 5002; 
    public const int    AdamantChestPlate   = 5202; 
    public const int    AdamantLegs         = 5402; 
    public const int    AdamantGloves       = 5602; 

    /// <summary>
    /// Copper is material digit 0, so its four pieces equal the slot bases themselves.
    /// </summary>
    public const int    CopperHelmet        = 5000;
    public const int    CopperChestPlate    = 5200;
    public const int    CopperLegs          = 5400;
    public const int    CopperGloves        = 5600;
    
    /// <summary>
    /// Gina uses material digit 5, one past Sunite, in the same four slot bands. Its chest and leg
    /// pieces are named ChestArmor and Pants, but they still sit at 5205 and 5405.
    /// </summary>
    public const int    GinaHelmet          = 5005;
    public const int    GinaChestArmor      = 5205;
    public const int    GinaPants           = 5405;
    public const int    GinaGloves          = 5605;
    
    /// <summary>
    /// Iron is material digit 1: 5001, 5201, 5401 and 5601.
    /// </summary>
    public const int    IronHelmet          = 5001;
    public const int    IronChestPlate      = 5201;
    public const int    IronLegs            = 5401;
    public const int    IronGloves          = 5601;
    
    /// <summary>
    /// Mithril is material digit 3 in armour. Mithril tools use 4 instead, because tool tiers start
    /// with Rusty at 0.
    /// </summary>
    public const int    MithrilHelmet       = 5003;
    public const int    MithrilChestPlate   = 5203;
    public const int    MithrilLegs         = 5403;
    public const int    MithrilGloves       = 5603;
    
    /// <summary>
    /// BlackGloves sits at 5700, outside the tiered gauntlet band 5600 to 5606, so the
    /// slot-plus-material rule does not produce it.
    /// </summary>
    public const int    BlackGloves         = 5700;
    
    public const int    SuniteHelmet        = 5004;
    /// <summary>
    /// AspectoftheSun is in the helmet band at 5010, but it is not part of the tiered run 5000 to
    /// 5006. It does not have matching 5210, 5410 or 5610 pieces here.
    /// </summary>
    public const int    AspectoftheSun      = 5010;
    public const int    SuniteChestPlate    = 5204;
    public const int    SuniteLegs          = 5404;
    public const int    SuniteGloves        = 5604;
    
    // Pant Bottoms
    public const int    FancyPants          = 5501;  // Fancy Pants
    /// <summary>
    /// These pants are numbered 1 to 5 so that each suffix matches the last digit of its value,
    /// 5511 to 5515. FancyPants at 5501 sits in the same 5500 leg-wear band.
    /// </summary>
    public const int    MagicGirlPants1     = 5511;
    public const int    MagicGirlPants2     = 5512;
    public const int    MagicGirlPants3     = 5513;
    public const int    MagicGirlPants4     = 5514;
    public const int    MagicGirlPants5     = 5515;

    /// <summary>
    /// Ring IDs use 6100 plus the armour material digit, in the same order Copper 0 to Sunite 4.
    /// For example, Mithril is digit 3, so MithrilRing is 6103.
    /// </summary>
    public const int CopperRing     = 6100;
    public const int IronRing       = 6101;
    public const int AdamantRing    = 6102;
    public const int MithrilRing    = 6103;
    public const int SuniteRing     = 6104;

    /// <summary>
    /// The special rings continue the run at 6105 to 6107 right after Sunite, but they are not
    /// material tiers.
    /// </summary>
    public const int GlowRing       = 6105;
    public const int BondingRing    = 6106;
    public const int WeddingRing    = 6107;
    
    /// <summary>
    /// Sparkling Sun is material digit 6 across all four armour slots. Its glove piece is named
    /// Gauntlets at 5606, which is a different ID from SparklingSunGloves at 5701.
    /// </summary>
    public const int SparklingSunHelmet       = 5006;
    public const int SparklingSunChestPlate   = 5206;  
    public const int SparklingSunLegs         = 5406;    
    public const int SparklingSunGauntlets    = 5606;   

 //----------------------Capes------------------------
    public const int    BlackCape           = 5800;  // Black Cape
    /// <summary>
    /// The capes run from 5800 to 5812. The name in each trailing comment can differ from the
    /// constant name, as with BloomedGreenCape, which is described as Blossomed Cape.
    /// </summary>
    public const int    GreenCape           = 5801;  // Green Cape
    public const int    OrangeCape          = 5802;  // Orange Cape
    public const int    RedCape             = 5803;  // Red Cape
    public const int    GrayCape            = 5804;  // Gray Cape
    public const int    RoyaltyCape         = 5805;  // Royalty Cape
    public const int    StarlightCape       = 5806;  // Starlight Cape
    public const int    SunsetCape          = 5807;  // Sunset Cape
    /// <summary>
    /// Listing order here is not numeric order. Majesty is 5812, which is after GoldenStripes at
    /// 5811, yet it is declared before AllSeeingEye at 5808.
    /// </summary>
    public const int    MajestyCape         = 5812;  // Majesty Cape
    public const int    AllSeeingEyeCape    = 5808;  // All Seeing Eye Cape
    public const int    BloomedGreenCape    = 5809;  // Blossomed Cape
    public const int    FloristCape         = 5810;  // Florist Cape
    public const int    GoldenStripesCape   = 5811;  // Gold Striped Cape

    //----------------------Clothes------------------------
    public const int    AnchorShirt         = 5324;
    /// <summary>
    /// Clothes fill 5300 to 5382, but they are listed roughly alphabetically rather than by value.
    /// For example, AnchorShirt at 5324 comes before AngelDress at 5301, so neighbours in the list
    /// are not neighbours in number.
    /// </summary>
    public const int    AngelDress          = 5301;
    public const int    AvocadoShirt        = 5315;
    public const int    BowTieShirt         = 5330;
    public const int    BusinessOutfit      = 5304;
    public const int    CamoShirt           = 5306;
    /// <summary>
    /// Colour variants of one style are not always adjacent. Blue and Green are 5343 and 5344, but
    /// Purple jumps to 5352.
    /// </summary>
    public const int    CoolJacketBlue      = 5343;
    public const int    CoolJacketGreen     = 5344;
    public const int    CoolJacketPurple    = 5352;
    public const int    DorkyFishShirt      = 5313;
    /// <summary>
    /// SunDressBrown at 5300 is the lowest clothing value. Its Green and Pink variants were added
    /// much later in the numbering, at 5361 and 5362.
    /// </summary>
    public const int    SunDressBrown       = 5300;
    public const int    SunDressGreen       = 5361;
    public const int    SunDressPink        = 5362;
    public const int    FairyShirtBlack     = 5340;
    public const int    FairyShirtGreen     = 5341;
    public const int    FairyShirtPurple    = 5342;
    public const int    FancyVest           = 5302;
    public const int    FancyVestGreen      = 5350;
    public const int    FancyVestPurple     = 5351;
    public const int    HeartShirt          = 5318;
    public const int    HippyShirt          = 5307;
    /// <summary>
    /// The five sleeveless hoodies are contiguous, 5372 to 5376, in alphabetical colour order Blue,
    /// Gray, Orange, Red, Yellow.
    /// </summary>
    public const int    SleevelessHoodieBlue    = 5372;
    public const int    SleevelessHoodieGray    = 5373;
    public const int    SleevelessHoodieOrange  = 5374;
    public const int    SleevelessHoodieRed     = 5375;
    public const int    SleevelessHoodieYellow  = 5376;
    public const int    JesterShirt         = 5309;
    /// <summary>
    /// The vampire shirts run 5369 to 5371, in the order Red, White, Black.
    /// </summary>
    public const int    VampireShirtRed     = 5369;
    public const int    VampireShirtWhite   = 5370;
    public const int    VampireShirtBlack   = 5371;
    public const int    LettermanJacket     = 5322;
    /// <summary>
    /// The long tuxedos take 5377 to 5380 in alphabetical colour order. The plain Tuxedo family
    /// sits elsewhere, at 5337, 5363 and 5364.
    /// </summary>
    public const int    LongTuxedoBlack     = 5377;
    public const int    LongTuxedoGreen     = 5378;
    public const int    LongTuxedoRed       = 5379;
    public const int    LongTuxedoWhite     = 5380;
    public const int    MagicShirtRed       = 5332;
    public const int    MagicShirtGreen     = 5333;
    public const int    MagicShirtOrange    = 5334;
    public const int    MagicShirtBrown     = 5335;
    public const int    MagicShirtPurple    = 5336;
    public const int    MoonShirt           = 5316;
    /// <summary>
    /// The muscle shirts are contiguous, 5365 to 5368, in the order Brown, White, Orange, Grey.
    /// </summary>
    public const int    MuscleShirtBrown    = 5365;
    public const int    MuscleShirtWhite    = 5366;
    public const int    MuscleShirtOrange   = 5367;
    public const int    MuscleShirtGrey     = 5368;
    public const int    MusicNoteShirt      = 5312;
    public const int    OfficerUniformShirt = 5314;
    /// <summary>
    /// The paw shirts start at 5357, right after CatDressGreen at 5356, and run in the order Green,
    /// Yellow, Blue, Orange, White.
    /// </summary>
    public const int    PawShirtGreen       = 5357;
    public const int    PawShirtYellow      = 5358;
    public const int    PawShirtBlue        = 5359;
    public const int    PawShirtOrange      = 5360;
    public const int    PawShirtWhite       = 5361;
    public const int    PolkadotShirt       = 5329;
    public const int    PoofyShirtPurple    = 5338;
    public const int    PoofyShirtBlack     = 5339;
    public const int    RainbowShirt        = 5331;
    public const int    RapunzelShirtOrange = 5348;
    public const int    RapunzelShirtYellow = 5349;
    public const int    RefereeShirt        = 5308;
    public const int    RocketshipShirt     = 5317;
    public const int    SailorShirt         = 5321;
    public const int    SchoolBoyShirt      = 5323;
    public const int    SkeletonShirt       = 5325;
    public const int    SnowJacket          = 5303;
    public const int    SnowflakeShirt      = 5310;
    /// <summary>
    /// SparklingSunDress at 5382 is the highest value in the clothing band. The gloves declared
    /// next to it are numbered in the 5700 glove band instead.
    /// </summary>
    public const int    SparklingSunDress   = 5382;
    public const int    SparklingSunGloves  = 5701;
    public const int    SportJersey         = 5305;
    public const int    StarShirt           = 5320;
    /// <summary>
    /// The striped shirt suffixes do not follow value order: StripedShirt1 is 5327, 2 is 5326 and 3
    /// is 5328.
    /// </summary>
    public const int    StripedShirt1       = 5327;
    public const int    StripedShirt2       = 5326;
    public const int    StripedShirt3       = 5328;
    public const int    SunShirt            = 5311;
    public const int    TechyShirt          = 5319;
    public const int    TornDressPurple     = 5353;
    public const int    TornDressRed        = 5354;
    public const int    Tuxedo              = 5337;
    public const int    TuxedoWhite         = 5363;
    public const int    TuxedoRed           = 5364;
    public const int    VestShirtGreen      = 5345;
    public const int    VestShirtPurple     = 5346;
    public const int    VestShirtBlack      = 5347;

 //----------------------Hats------------------------
    public const int    ChefHatWhite        = 5139;
    /// <summary>
    /// The chef hats take 5139 to 5143, in the order White, Black, Blue, Pink, Red. The gold elven
    /// circlets are just below them and the magic circlets just above.
    /// </summary>
    public const int    ChefHatBlack        = 5140;
    public const int    ChefHatBlue         = 5141;
    public const int    ChefHatPink         = 5142;
    public const int    ChefHatRed          = 5143;
    /// <summary>
    /// The gold elven circlets cover five colours, Blue, Yellow, Green, Pink and Red, at 5130 to
    /// 5134. The silver set that follows at 5135 to 5138 has only four colours, with no Yellow, so
    /// silver is not gold plus a fixed offset.
    /// </summary>
    public const int    ElvenCircletGoldBlue    = 5130;
    public const int    ElvenCircletGoldYellow  = 5131;
    public const int    ElvenCircletGoldGreen   = 5132;
    public const int    ElvenCircletGoldPink    = 5133;
    public const int    ElvenCircletGoldRed     = 5134;
    public const int    ElvenCircletSilverBlue  = 5135;
    public const int    ElvenCircletSilverGreen = 5136;
    public const int    ElvenCircletSilverPink  = 5137;
    public const int    ElvenCircletSilverRed   = 5138;
    /// <summary>
    /// The magic circlets run 5144 to 5147 in the order Green, Orange, Red, Purple, which differs
    /// from the colour order of the other hat families.
    /// </summary>
    public const int    MagicCircletGreen       = 5144;
    public const int    MagicCircletOrange      = 5145;
    public const int    MagicCircletRed         = 5146;
    public const int    MagicCircletPurple      = 5147;
    /// <summary>
    /// The cowboy hats (5102 to 5105) and sheriff hats (5106 to 5109) share the colour order Brown,
    /// Black, Pink, White, so each sheriff hat is the matching cowboy hat plus 4. For example,
    /// CowboyHatPink 5104 + 4 = SheriffHatPink 5108.
    /// </summary>
    public const int    CowboyHatBrown      = 5102;
    public const int    CowboyHatBlack      = 5103;
    public const int    CowboyHatPink       = 5104;
    public const int    CowboyHatWhite      = 5105;
    public const int    SheriffHatBrown     = 5106;
    public const int    SheriffHatBlack     = 5107;
    public const int    SheriffHatPink      = 5108;
    public const int    SheriffHatWhite     = 5109;
    /// <summary>
    /// The witch hats are contiguous, 5120 to 5123, in the order Black, Blue, White, Purple.
    /// </summary>
    public const int    WitchHatBlack       = 5120;
    public const int    WitchHatBlue        = 5121;
    public const int    WitchHatWhite       = 5122;
    public const int    WitchHatPurple      = 5123;

    //----------------------Skirts------------------------
    public const int    PetalSkirtPink      = 5505;
    /// <summary>
    /// The skirts at 5505 and 5506 sit inside the 5500 leg-wear band alongside the pants, rather
    /// than in a skirt band of their own.
    /// </summary>
    public const int    RapunzelSkirtPurple = 5506;
    //----------------------Pants------------------------    
    public const int    BeltedPantsBrown    = 5502;
    /// <summary>
    /// Brown belted pants are 5502, but the Black, Blue and Purple variants were placed much
    /// higher, at 5520 to 5522.
    /// </summary>
    public const int    BeltedPantsBlack    = 5520;
    public const int    BeltedPantsBlue     = 5521;
    public const int    BeltedPantsPurple   = 5522;   
    /// <summary>
    /// BusinessPants is the base of the leg-wear band at 5500.
    /// </summary>
    public const int    BusinessPants       = 5500;
    public const int    VampirePants        = 5503;
    
    // Skirts
    public const int    MagicSkirtBlue      = 5512;
    public const int    MagicSkirtGreen     = 5513;
    public const int    MagicSkirtOrange    = 5514;
    public const int    MagicSkirtRed       = 5515;
    public const int    MagicSkirtPurple    = 5516;
    
    /// <summary>
    /// Most basic skirts run 5517 to 5519, but the Purple one is 5508, between Shorts at 5507 and
    /// Pants2black at 5509.
    /// </summary>
    public const int    Shorts              = 5507;
    public const int    Pants2black         = 5509;
    public const int    BasicSkirtPurple    = 5508;
    public const int    BasicSkirtBlack     = 5517;
    public const int    BasicSkirtBlue      = 5518;
    public const int    BasicSkirtBrown     = 5519;
    public const int    TuxedoPantsRed      = 5510;
    public const int    TuxedoPantsWhite    = 5511;

    
    /// <summary>
    /// The keepsakes begin with four general ones at 6200 to 6203. After them come fifteen personal
    /// keepsakes at 6204 to 6218, one for each character, named in possessive form.
    /// </summary>
    public const int AdventureKeepsake = 6200;
    public const int RichesKeepsake = 6201;
    public const int RomanceKeepsake = 6202;
    public const int PeaceKeepsake = 6203;
    public const int LynnsShield = 6204;
    public const int AnnesPearlEarrings = 6205;
    public const int DonovansDogTag = 6206;
    public const int VaansRubyRing = 6207;
    public const int XylasQueenChessPiece = 6208;
    public const int NathanielsHelmet = 6209;
    public const int JunsDiary = 6210;
    public const int LiamsOvenMitts = 6211;
    public const int CatherinesCharm = 6212;
    public const int ClaudesHouseKey = 6213;
    public const int KittysCatToy = 6214;
    public const int WornhardtsStethoscope = 6215;
    public const int DariussRoyalHeirloom = 6216;
    public const int LuciasFireOrb = 6217;
    public const int IrissEnchantedTotem = 6218;

    public const int CatDressBlue = 5355;
    public const int CatDressGreen = 5356;
    public const int CatDressPurple = 5381;

    // new axes
    public const int DevAxe = 30005;
    /// <summary>
    /// Each regular tool family has a block of 100, 3100 pickaxe, 3200 hoe, 3300 axe and 3500
    /// watering can, and the last digit gives the tier: Rusty 0, Copper 1, Iron 2, Adamant 3,
    /// Mithril 4, Sunite 5. For example, Mithril is 4, so MithrilAxe is 3300+4 = 3304. The
    /// developer axe sits at 30005, outside this scheme.
    /// </summary>
    public const int RustyAxe = 3300;
    public const int CopperAxe = 3301;
    public const int IronAxe = 3302;
    public const int AdamantAxe = 3303;
    public const int MithrilAxe = 3304;
    public const int SuniteAxe = 3305;
    /// <summary>
    /// Fishing rods start at 3400 with Copper at 0, so they follow the armour digit order rather
    /// than the tool order. For example, MithrilAxe is 3304 but MithrilFishingRod is 3403.
    /// </summary>
    public const int CopperFishingRod = 3400;
    public const int MithrilFishingRod = 3403;
    public const int SuniteFishingRod = 3404;

    /// <summary>
    /// The developer tools sit in 30003 to 30006 (hoe, watering can, axe, pickaxe), which is far
    /// above the 3100 to 3505 range that the regular tool tiers use.
    /// </summary>
    public const int DevHoe = 30003;

    // new Hoes
    public const int RustyHoe = 3200;
    /// <summary>
    /// The hoes are the 3200 block. For example, Iron is tier 2, so IronHoe is 3202.
    /// </summary>
    public const int CopperHoe = 3201;
    public const int IronHoe = 3202;
    public const int AdamantHoe = 3203;
    public const int MithrilHoe = 3204;
    public const int SuniteHoe = 3205;

    public const int DevPickaxe = 30006;

    // new pickaxes
    public const int RustyPickaxe = 3100;
    /// <summary>
    /// The pickaxes are the 3100 block with the same tier digits, so SunitePickaxe is 3100+5 =
    /// 3105.
    /// </summary>
    public const int CopperPickaxe = 3101;
    public const int IronPickaxe = 3102;
    public const int AdamantPickaxe = 3103;
    public const int MithrilPickaxe = 3104;
    public const int SunitePickaxe = 3105;

    public const int DevWateringCan = 30004;

    // new wateringcan
    public const int RustyWateringCan = 3500;
    /// <summary>
    /// The watering cans are the 3500 block. 3400 in between belongs to the fishing rods, not to a
    /// fifth tool tier.
    /// </summary>
    public const int CopperWateringCan = 3501;
    public const int IronWateringCan = 3502;
    public const int AdamantWateringCan = 3503;
    public const int MithrilWateringCan = 3504;
    public const int SuniteWateringCan = 3505;

    /// <summary>
    /// The crossbows take the low run 201 to 205. This is near the mount whistles at 250 to 252 and
    /// the spells at 301 to 306, and well away from the other weapons.
    /// </summary>
    public const int Crossbow = 201;
    public const int HeavyCrossbow = 202;
    public const int ElvenCrossbow = 203;
    public const int MithrilCrossbow = 204;
    public const int RelTarsMarkCrossbow = 205;

    /// <summary>
    /// Scythe takes 3000, directly below the food and ingredient run that begins at 3001.
    /// </summary>
    public const int Scythe = 3000;
    /// <summary>
    /// Swords use 4000 plus the armour material digit (Copper 0 to Sunite 4), not the tool digit.
    /// So MithrilSword is 4003, while MithrilAxe is 3304.
    /// </summary>
    public const int CopperSword = 4000;
    public const int IronSword = 4001;
    public const int AdamantSword = 4002;
    public const int MithrilSword = 4003;
    public const int SuniteSword = 4004;

    public const int EarthFertilizerI = 4501;
    public const int EarthFertilizerII = 4502;

    public const int FireFertilizerI = 4503;
    public const int FireFertilizerII = 4504;

    public const int WaterFertilizerI = 4505;
    public const int WaterFertilizerII = 4506;

    /// <summary>
    /// Foods and ingredients form one unbroken run, 3001 to 3051. Raw ingredients, cooked dishes
    /// and fruit are mixed in it without sub-bands.
    /// </summary>
    public const int Mushroom = 3001;
    public const int Seaweed = 3002;
    public const int Flour = 3003;
    public const int Noodles = 3004;
    public const int Greenspice = 3005;
    public const int Milk = 3006;
    public const int Egg = 3007;
    public const int Honey = 3008;
    public const int Sugar = 3009;
    public const int Cheesecake = 3010;
    public const int EggHash = 3011;
    public const int EggTarts = 3012;
    public const int Cheese = 3013;
    public const int MashedPotatos = 3014;
    public const int ClamChower = 3015;
    public const int CarribeanGreenSoup = 3016;
    public const int RedVeggieSoup = 3017;
    public const int CreamyBeefStew = 3018;
    public const int TomatoSoup = 3019;
    public const int ChickenNoodleSoup = 3020;
    public const int SpicyRamen = 3021;
    public const int Cheeseburger = 3022;
    public const int Spaghetti = 3023;
    public const int Pizza = 3024;
    public const int BLT = 3025;
    public const int PotPie = 3026;
    public const int HoneyglazedApple = 3027;
    public const int Popcorn = 3028;
    public const int ApplePie = 3029;
    public const int CinnamonApplePie = 3030;
    public const int Cookie = 3031;
    public const int Bread = 3032;
    public const int StuffedCasserole = 3033;
    public const int PeachCobbler = 3034;
    public const int FriedRice = 3035;
    public const int FriedCarp = 3036;
    public const int BlueberrySalad = 3037;
    public const int TomatoSalad = 3038;
    public const int PickledVeggieSalad = 3039;
    public const int SpringRoll = 3040;
    public const int SesameRiceBall = 3041;
    public const int ShimmerrootTreat = 3042;
    public const int EnergySmoothie = 3043;
    /// <summary>
    /// The fruits at 3044 to 3049 are the picked fruit, in the same order as the fruit trees in the
    /// 16200s: Apple, Orange, Blueberries, Strawberries, Peach, Raspberries.
    /// </summary>
    public const int Apple = 3044;
    public const int Orange = 3045;
    public const int Blueberries = 3046;
    public const int Strawberries = 3047;
    public const int Peach = 3048;
    public const int Raspberries = 3049;
    public const int FishTempura = 3050;
    public const int Coffee = 3051;


    // Crops

    public const int Wheat = 11000;
    /// <summary>
    /// Each crop's seed ID is the crop ID plus 1000, for all 21 crops from 11000 to 11020. For
    /// example, KrakenKale 11016 + 1000 = KrakenKaleSeeds 12016.
    /// </summary>
    public const int Corn = 11001;
    public const int Potatoes = 11002;
    public const int Tomato = 11003;
    public const int DemonOrb = 11004;
    public const int SnappyPlant = 11005;
    public const int Carrot = 11006;
    public const int Shimmeroot = 11007;
    public const int Pepper = 11008;
    public const int Onion = 11009;
    public const int Greenroot = 11010;
    public const int Redroot = 11011;
    public const int Cinnaberry = 11012;
    public const int Lettuce = 11013;
    public const int Rice = 11014;
    public const int Eggplant = 11015;
    public const int KrakenKale = 11016;
    public const int Moonplant = 11017;
    public const int Suckerstem = 11018;
    public const int Tombmelon = 11019;
    public const int Razorstalk = 11020;

    // Crop Seeds
    public const int WheatSeeds = 12000;
    /// <summary>
    /// The seeds mirror the crop list entry for entry, even where the names differ. DemonSeeds at
    /// 12004 pairs with DemonOrb at 11004, and SnappySeeds at 12005 with SnappyPlant at 11005.
    /// </summary>
    public const int CornSeeds = 12001;
    public const int PotatoSeeds = 12002;
    public const int TomatoSeeds = 12003;
    public const int DemonSeeds = 12004;
    public const int SnappySeeds = 12005;
    public const int CarrotSeeds = 12006;
    public const int ShimmerootSeeds = 12007;
    public const int PepperSeeds = 12008;
    public const int OnionSeeds = 12009;
    public const int GreenrootSeeds = 12010;
    public const int RedrootSeeds = 12011;
    public const int CinnaberrySeeds = 12012;
    public const int LettuceSeeds = 12013;
    public const int RiceSeeds = 12014;
    public const int EggplantSeeds = 12015;
    public const int KrakenKaleSeeds = 12016;
    public const int MoonplantSeeds = 12017;
    public const int SuckerstemSeeds = 12018;
    public const int TombmelonSeeds = 12019;
    public const int RazorstalkSeeds = 12020;

    /// <summary>
    /// The fish are contiguous from 15000 to 15012, thirteen entries.
    /// </summary>
    public const int Dorado = 15000;
    public const int Crab = 15001;
    public const int Eel = 15002;
    public const int BlueTang = 15003;
    public const int RainbowTrout = 15004;
    public const int AngelFish = 15005;
    public const int Seabass = 15006;
    public const int Pufferfish = 15007;
    public const int GoldFish = 15008;
    public const int BlueGill = 15009;
    public const int Carp = 15010;
    public const int RedSnapper = 15011;
    public const int SilverCarp = 15012;

    /// <summary>
    /// BoneGift stands alone at 501. The basic materials follow as the run 2001 to 2006.
    /// </summary>
    public const int BoneGift = 501;
    public const int Stone = 2001;
    public const int Log = 2002;
    public const int WoodPlank = 2003;
    public const int Straw = 2004;
    public const int Silk = 2005;
    public const int Fabric = 2006;


    /// <summary>
    /// Beach finds take 2101 to 2104. The run then continues without a gap through
    /// OceanTreasureChest, FallenLog and Feather, up to 2107.
    /// </summary>
    public const int Driftwood = 2101;
    public const int SandDollar = 2102;
    public const int Starfish = 2103;
    public const int Clam = 2104;

    public const int OceanTreasureChest = 2105;

    public const int FallenLog = 2106;

    public const int Feather = 2107;


    /// <summary>
    /// Currencies and experience kinds use 60000 to 60007, the highest band apart from
    /// ButterflyStatueA at 62222. ManaOrbs at 60001 and Tickets at 60002 are different IDs from Orb
    /// at 18010 and Ticket at 18011.
    /// </summary>
    public const int Coins = 60000;
    public const int ManaOrbs = 60001;
    public const int Tickets = 60002;
    public const int CombatEXP = 60003;
    public const int FarmingEXP = 60004;
    public const int ExplorationEXP = 60005;
    public const int MiningEXP = 60006;
    public const int BonusMana = 60007;

    /// <summary>
    /// The gems run 1000 to 1004, and their mining nodes run 16125 to 16129 in the same order, so
    /// each node is its gem plus 15125. For example, Diamond 1003 + 15125 = Diamondnode 16128.
    /// </summary>
    public const int Sapphire = 1000;
    public const int Ruby = 1001;
    public const int Amethyst = 1002;
    public const int Diamond = 1003;
    public const int Havenite = 1004;

    /// <summary>
    /// Each ore's node is the ore plus 15000, and for the six metals each bar is the ore plus 100.
    /// For example, IronOre 1101 gives IronBar 1201 and IronOreNode 16101. Coal at 1106 has a node
    /// at 16106 but no bar at 1206.
    /// </summary>
    public const int CopperOre = 1100;
    public const int IronOre = 1101;
    public const int AdamantOre = 1102;
    public const int MithrilOre = 1103;
    public const int SuniteOre = 1104;
    public const int GoldOre = 1105;
    public const int Coal = 1106;

    /// <summary>
    /// The element crystals are 1110 to 1112, in the order Fire, Earth, Water. Their forageables do
    /// not keep the spacing: Fire and Earth are 16408 and 16409, but Water is 16420.
    /// </summary>
    public const int FireCrystal = 1110;
    public const int EarthCrystal = 1111;
    public const int WaterCrystal = 1112;

    public const int CopperBar = 1200;
    public const int IronBar = 1201;
    public const int AdamantBar = 1202;
    public const int MithrilBar = 1203;
    public const int SuniteBar = 1204;
    public const int GoldBar = 1205;

    /// <summary>
    /// The keys follow the tool tier order, with Rusty at 0. So MithrilKey is 1250+4 = 1254, with
    /// the same last digit as MithrilAxe at 3304.
    /// </summary>
    public const int RustyKey = 1250;
    public const int CopperKey = 1251;
    public const int IronKey = 1252;
    public const int AdamantKey = 1253;
    public const int MithrilKey = 1254;
    public const int SuniteKey = 1255;

    /// <summary>
    /// These seven entries form the contiguous run 20000 to 20006, a band apart from all other
    /// materials.
    /// </summary>
    public const int LeafiesLeaf = 20000;
    public const int SquashedBanana = 20001;
    public const int BushiesBranch = 20002;
    public const int BugShell = 20003;
    public const int PricklyPear = 20004;
    public const int Lightninginabottle = 20005;
    public const int Antler = 20006;


    /// <summary>
    /// The mount whistles take 250 to 252, just above the crossbow run.
    /// </summary>
    public const int LionMountWhistle = 250;
    public const int SkateboardWhistle = 251;
    public const int WitchBroomWhistle = 252;

    /// <summary>
    /// The upgrade kit and voucher follow House at 10100 as 10101 and 10102.
    /// </summary>
    public const int    HouseUpgradeKit     = 10101;
    public const int    Tier3HouseVoucher   = 10102;
    public const int    HouseDemolitionKit  = 10103;
    //=========================================================
    public const int    WoodenWardrobe          = 10002;
    /// <summary>
    /// The first furniture entries start at 10002. BunnySideTable (10007) and BunnyWardrobe (10008)
    /// are declared much further down but fall between Candle at 10004 and Shelf at 10009.
    /// </summary>
    public const int    WoodenTable             = 10003;
    public const int    Candle                  = 10004;
    public const int    Shelf                   = 10009;
    public const int    Babytable               = 10013;
    public const int    Withergatelamp          = 10014;

    /// <summary>
    /// From House at 10100 the numbering runs with only a few gaps up to WithergateTable at 10432.
    /// Non-furniture entries such as the sleeping monsters and Snacoon IDs are placed inside that
    /// range.
    /// </summary>
    public const int    House                   = 10100;
    public const int    Barn                    = 10103;
    public const int    Chest                   = 10110;
    public const int    ShippingPortal          = 10111;
    public const int    WoodenFence             = 10112;
    public const int    LargeWindow             = 10113;
    public const int    Lantern                 = 10114;
    public const int    GoldRecordPlayer        = 10115;
    public const int    RecordPlayer            = 10116;
    public const int    BlueRug                 = 10117;
    public const int    SunHavenRug             = 10118;
    public const int    TrainingDummy           = 10119;
    public const int    Scarecrow               = 10120;

    /// <summary>
    /// The three sleeping monster IDs take 10121 to 10123, inside the furniture range rather than
    /// in a band of their own.
    /// </summary>
    public const int TownNorthEntranceSleepingMonster = 10121;
    public const int ForkedRoadSleepingMonster = 10122;
    public const int ForestSleepingMonster = 10123;
    public const int    WoodenTorch                 = 10125;

    /// <summary>
    /// The four Snacoon IDs are split into 10126/10127 and 10134/10135 by the furniture declared
    /// between them, so they are not one contiguous range.
    /// </summary>
    public const int SnacoonFarm = 10126;
    public const int SnacoonForesta = 10127;
    public const int    BlueBed                     = 10128;
    public const int    SmallPottedBush             = 10129;
    public const int    BlackFridge                 = 10130;
    public const int    BunnyFridge                 = 10131;
    public const int    TallPlant                   = 10132;
    public const int    RedRug                      = 10133;

    public const int SnacoonForestf = 10134;
    public const int SnacoonNelvari = 10135;

    public const int    SunHavenFridge              = 10136;
    public const int    BasicFridge                 = 10137;
    public const int    Boiler                      = 10138;
    public const int    BlueWoodenRoundTable        = 10139;
    public const int    PicnicTable                 = 10140;
    public const int    KitchenSinkCounter          = 10141;
    public const int    BlueWoodenLongTable         = 10142;
    public const int    WoodenLongTable             = 10143;
    public const int    DarkWoodenRoundTable        = 10144;  
    public const int    WoodenRoundTable            = 10145;
    public const int    BaroqueHalfMoonTable        = 10146;
    public const int    BlueWoodenEndTable          = 10147;
    public const int    BaroqueEndTable             = 10148;
    public const int    BlueWoodenAbstractSculpture = 10149;
    /// <summary>
    /// This plushie at 10150 is far from the main plushie run at 10232 to 10246, so a plushie's
    /// number alone does not place it in that run.
    /// </summary>
    public const int    GiantPurpleTeddyPlushie     = 10150;
     public const int    LongWoodenDisplayTable      = 10151;
    public const int    BarrelOfSwords              = 10152;
    public const int    RedFlatheadChest            = 10153;
    public const int    WoodFlatheadChest           = 10154;
    public const int    BarrelOfRedFlowers          = 10155;
    public const int    FireflyJar                  = 10156;
    public const int    MantelClock                 = 10157;
    public const int    SmallRedVanityMirror        = 10158;
    public const int    WhiteSleepyCat              = 10159;
    public const int    BlueElvenVase               = 10160;
    public const int    RedElvenVase                = 10161;
    public const int    GreenElvenVase              = 10162;
    public const int    EarthyElvenVase             = 10163;
    public const int    BookCandles                 = 10164;
    public const int    WoodenChickenSculpture      = 10165;
    public const int    RedAndOrangeBottles         = 10166;
    public const int    BlueAndGreenBottles         = 10167;
    public const int    YellowFlower                = 10168;
    /// <summary>
    /// The stockings cover 10169 to 10171 and 10173, with PileOfPresents at 10172 between them and
    /// SnowyStocking later at 10176.
    /// </summary>
    public const int    GreenStocking               = 10169;
    public const int    RedStocking                 = 10170;
    public const int    BlueStocking                = 10171;
    public const int    PileOfPresents              = 10172;
    public const int    RedGreenStocking            = 10173;
    public const int    GoldChest                   = 10174;
    public const int    SnowBuddy                   = 10175;
    public const int    SnowyStocking               = 10176;
    public const int    WreathStand                 = 10177;
    public const int    Wreath                      = 10178;
    public const int    GoldLionStatue              = 10179;
    public const int    PurpleQuiltedSofa           = 10180;
    /// <summary>
    /// The stools run 10181 to 10185. The shiny leather stools come much later, at 10343 to 10348.
    /// </summary>
    public const int    BrownLeatherStool           = 10181;
    public const int    BlueFluffyStool             = 10182;
    public const int    WoodenStool                 = 10183;
    public const int    PurpleCushionStool          = 10184;
    public const int    BlueCushionStool            = 10185;
    public const int    FluffyRug                   = 10186;
    public const int    GoldColumn                  = 10187; 
    public const int    BlackRug                    = 10188;
    public const int    LightBlueRug                = 10189;
    /// <summary>
    /// GoldPetHouse is 10190, apart from the five coloured pet houses at 10329 to 10333.
    /// </summary>
    public const int    GoldPetHouse                = 10190;
    public const int    BunnyMat                    = 10191;
    public const int    WithergateMat               = 10192;
    /// <summary>
    /// The table lamps are contiguous, 10193 to 10197, in the order White, Blue, Green, Purple,
    /// Red. The floor lamp follows at 10198.
    /// </summary>
    public const int    WhiteTableLamp              = 10193;
    public const int    BlueTableLamp               = 10194;
    public const int    GreenTableLamp              = 10195;
    public const int    PurpleTableLamp             = 10196;
    public const int    RedTableLamp                = 10197;
    public const int    WhiteFloorLamp              = 10198;
    public const int    CrescentPlant               = 10199;
    public const int    CactusPlant                 = 10200;
    public const int    KittyCactus                 = 10201;
    public const int    ZenPlant                    = 10202;
    public const int    OshoPlant                   = 10203;
    /// <summary>
    /// The paintings run 10204 to 10218, and WildflowersPainting stands apart at 10230.
    /// </summary>
    public const int    DreamyPainting              = 10204;
    public const int    TreeOvalPainting            = 10205;
    public const int    SunnyDaySmallPainting       = 10206;
    public const int    NightSmallPainting          = 10207;
    public const int    SunsetSmallPainting         = 10208;
    public const int    BlackCatPainting            = 10209;
    public const int    PeacefulWaterfallPainting   = 10210;
    public const int    ElegantVanityPainting       = 10211;
    public const int    WildMushroomsPainting       = 10212;
    public const int    SwirlyNightPainting         = 10213;
    public const int    MoodyFlowerPainting         = 10214;
    public const int    SpookyPainting              = 10215;
    public const int    OrganicPainting             = 10216;
    public const int    MeatloafPainting            = 10217;
    public const int    GeodePainting               = 10218;
    public const int    GoldFireplace               = 10219;
    public const int    YellowBed                   = 10220;
    public const int    CloudBed                    = 10221;
    public const int    NiceWardrobe                = 10222;
    public const int    MysticsBookshelf            = 10223;
    public const int    NiceBookshelf               = 10224;
    public const int    WarmWoodenWallShelf         = 10225;
    public const int    GoldFridge                  = 10226;
    public const int    GoldCouch                   = 10227;
    public const int    GoldPiano                   = 10228;
    public const int    GoldOrnateRug               = 10229;
    public const int    WildflowersPainting         = 10230;
    public const int    GoldSnakeVase               = 10231;
    /// <summary>
    /// The plushies run without a gap from 10232 to 10246.
    /// </summary>
    public const int    CowPlushie                  = 10232;
    public const int    TriceratopsPlushie          = 10233;
    public const int    LuckyCatPlushie             = 10234;
    public const int    OctopusPlushie              = 10235;
    public const int    PinkElephantPlushie         = 10236;
    public const int    BlueElephantPlushie         = 10237;
    public const int    PenguinPlushie              = 10238;
    public const int    DogPlushie                  = 10239;
    public const int    BabyPandaPlushie            = 10240;  
    public const int    BlackCatPlushie             = 10241;  
    public const int    PinkCatPlushie              = 10242;   
    public const int    GiantTeddyPlushie           = 10243;
    public const int    GiantPinkTeddyPlushie       = 10244;
    public const int    PigletPlushie               = 10245;
    public const int    BabyEliosPlushie            = 10246;
    /// <summary>
    /// The five Withergate apartment pieces are contiguous, 10247 to 10251.
    /// </summary>
    public const int    WithergateApartmentEndTable = 10247;
    public const int    WithergateApartmentRug      = 10248;
    public const int    WithergateApartmentTable    = 10249;
    public const int    WithergateApartmentChair    = 10250;
    public const int    WithergateApartmentCounter  = 10251;
    public const int    ClayPot                     = 10252;
    public const int    PurpleTeapot                = 10253;
    public const int    GreenGemBottle              = 10254;
    public const int    RedGemBottle                = 10255;
    public const int    PurpleQuill                 = 10256;

    public const int    ButterflyWallDisplay        = 10257;
    public const int    RockingChair                = 10258;
    public const int    SunflowerRug                = 10259;
    public const int    BigRedComfySideCouch        = 10260;
    public const int    LargeKettlePot              = 10261;
    public const int    BigDeliciousCake            = 10262;
    public const int    WeaponsRack                 = 10263;
    public const int    MetalSunWallPlaque          = 10264;
    public const int    RedBarStool                 = 10265;
    public const int    EpicArmorStand              = 10266;
    public const int    GiantSunflowers             = 10267;
    public const int    BigLeafyPlant               = 10268;
    public const int    SideDeskTable               = 10269;
    public const int    MetalCoffeePot              = 10270;
    public const int    GlassCoffeePot              = 10271;
    public const int    RoundWallClock              = 10272;
    public const int    BohoRoundRug                = 10273;
    public const int    OrchestralBass              = 10274;
    public const int    Harp                        = 10275;
    public const int    RedRose                     = 10276;
    public const int    GrandfatherClock            = 10277;
    public const int    CozyFireLogs                = 10278;
    public const int    SmallWhiteColumn            = 10279;
    public const int    Piano                       = 10280;

    public const int    Candelabra                  = 10281;

    public const int    TallCandelabra              = 10282;

    public const int    PurpleCouchSeat             = 10283;

    public const int    SmallBlackColumn            = 10284;

    public const int    RoyalWithergateRug          = 10285;

    public const int    RoyalBlackColumn            = 10286;

    public const int    PricklyDemonPlant           = 10287;

    public const int    PrinceDariusBust            = 10288;

    public const int    RoyalWithergateFireplace    = 10289;

    public const int    BlueVelvetFringeRug         = 10290;

    public const int    RoundBlueWoodenCoffeeTable  = 10291;

    public const int    BlueLockers                 = 10292;

    public const int    TrafficLight                = 10293;

    public const int    SlotMachine                 = 10294;

    public const int    DemonDramaTV                = 10295;

    public const int    TrafficCone                 = 10296;

    public const int    WalkwayClosedSign           = 10297;

    public const int    BlackTire                   = 10298;

    public const int    StreetSignCollage           = 10299;

    public const int    GumballMachine              = 10300;

    public const int    RedNeonDoorLight            = 10301;

    public const int    FroggyBuddy                 = 10302;

    public const int    SweepingBroom               = 10303;

    public const int    CauldronOfMysteriousGreenLiquid = 10304;

    public const int    LightGreenSideCouch             = 10305;

    public const int    CloakRack                       = 10306;

    public const int    RedBankersLight                 = 10307;

    public const int    TealAndYellowOrnateRug          = 10308;

    public const int    PaintersEasel                   = 10309;

    public const int    WoodenLadder                    = 10310;
    
    public const int    PlantRack                       = 10311;

    public const int    CarvedElvenSquareTable          = 10312;

    public const int    CarvedElvenLongTable            = 10313;

    public const int    BlueCushionSideCouch            = 10314;
    public const int    CollectorsShelf                 = 10315;

    public const int    PinkTableRunnerDiningTable      = 10316;

    public const int    IndustrialCookingStove          = 10317;

    public const int    BrownLeatherSideCouchSeat       = 10318;

    public const int    PetWaterBowl                    = 10319;

    public const int    BunnyPoster                     = 10320;

    public const int    NightSkyChest                   = 10321;

    public const int    SunHavenFireplace               = 10322;

    public const int    YellowShaggyRug                 = 10323;

    public const int    AstrologicalGlobe               = 10324;

    public const int    RedQuiltedCouch                 = 10325;

    public const int    BunnyCarrotPainting             = 10326;

    public const int    PetCarrier                      = 10327;

    public const int    ChewyRopePetToy                 = 10328;

    public const int    BluePetHouse                    = 10329;

    public const int    PurplePetHouse                  = 10330;

    public const int    RedPetHouse                     = 10331;

    public const int    BrownPetHouse                   = 10332;

    public const int    PinkPetHouse                    = 10333;

    public const int    CrateOfFetchBalls               = 10334;

    public const int    BasketOfYarnBalls               = 10335;

    public const int    WoodenCrateOfRecords            = 10336;

    public const int    RedCrateOfRecords               = 10337;

    public const int    HangingWallVinyl                = 10338;

    public const int    TurquoiseCouchSeat              = 10339;

    public const int    RetroPenguinRecordCover         = 10340;

    public const int    FauxTigerRug                    = 10341;

    public const int    GreenLeatherSideCouchSeat       = 10342;

    /// <summary>
    /// The shiny leather stools follow rainbow order, Red, Orange, Yellow, Green, Turquoise,
    /// Purple, at 10343 to 10348, so each colour is one above the one before.
    /// </summary>
    public const int    ShinyLeatherRedStool            = 10343;

    public const int    ShinyLeatherOrangeStool         = 10344;

    public const int    ShinyLeatherYellowStool         = 10345;

    public const int    ShinyLeatherGreenStool          = 10346;

    public const int    ShinyLeatherTurquoiseStool      = 10347;

    public const int    ShinyLeatherPurpleStool         = 10348;

    public const int    SmallPonyPainting               = 10349;

    public const int    FauxUnicornWallMount            = 10350;

    public const int    FauxDragonWallMount             = 10351;

    public const int    SmallSunflower                  = 10352;

    public const int    LargeSunflower                  = 10353;

    public const int    LushBirdBath                    = 10354;

    public const int    HangingWallPlant                = 10355;

    public const int    LargeWhiteFluffyRug             = 10356;

    public const int    MouseBuddyDecoration            = 10357;

    public const int    DarkTealSinkCounter             = 10358;

    public const int    FerrisWheelMiniatureModel       = 10359;

    public const int    SassyPlant                      = 10360;
 
    public const int    TrampolineShroom                = 10361;

    public const int    WoodenPullCart                  = 10362;

    public const int    WoodenWindmill                  = 10363;

    public const int    WoodenBench                     = 10364;

    public const int    CampFire                        = 10365;

    public const int    LongBlueWoodenBench             = 10366;

    public const int    LongPurpleWoodenBench           = 10367;

    public const int    StaticTV                        = 10368;

    public const int    RetroTV                         = 10369;

    public const int    RetroCarnivalTV                 = 10370;

    public const int    LEDBatBanner                    = 10371;

    public const int    StandingCoffin                  = 10372;

    public const int    JackOStack                      = 10373;

    public const int    MysticEyeBanner                 = 10374;

    public const int    LEDSkullBanner                  = 10375;

    public const int    CarnivalFlier                   = 10376;

    public const int    CauldronofMysteriousOrangeLiquid = 10377;

    public const int    OrnateSquareBlueRug = 10378;
    
    public const int    BlueLeatherSideCouchSeat = 10379;

    public const int    LongRedDesertRug    = 10380;

    public const int    NeonBat             = 10381;

    public const int    NeonDragonHeadLight = 10382;

    public const int    WithergateBed       = 10383;

    public const int    BlackCouchSeat      = 10384;

    public const int    BasicFireplace      = 10385;

    public const int    StarChair           = 10386;

    /// <summary>
    /// The cloud set takes 10387 to 10391, the ice cream set 10392 to 10400, and then
    /// CloudNightstand at 10401. That nightstand is the only cloud piece outside the first run.
    /// </summary>
    public const int    RainbowCloudWallLamp        = 10387;

    public const int    CloudCouch                  = 10388;

    public const int    CloudTable                  = 10389;

    public const int    CloudWallShelf              = 10390;

    public const int    CloudWardrobe               = 10391;

    public const int    IceCreamBed                 = 10392;

    public const int    IceCreamCouch               = 10393;

    public const int    IceCreamLamp                = 10394;

    public const int    IceCreamEndTable            = 10395;

    public const int    IceCreamWardrobe            = 10396;

    public const int    IceCreamRug                 = 10397;

    public const int    IceCreamChair               = 10398;

    public const int    IceCreamWallShelf           = 10399;

    public const int    IceCreamTable               = 10400;

    public const int    CloudNightstand             = 10401;

    /// <summary>
    /// The elven leaf set is contiguous, 10402 to 10409, eight pieces.
    /// </summary>
    public const int    ElvenLeafBed                = 10402;

    public const int    ElvenLeafWallBookshelf      = 10403;

    public const int    ElvenLeafChair              = 10404;

    public const int    ElvenLeafCouch              = 10405;

    public const int    ElvenLeafLamp               = 10406;

    public const int    ElvenLeafNightstand         = 10407;

    public const int    ElvenLeafRug                = 10408;

    public const int    ElvenLeafWardrobe           = 10409;

    /// <summary>
    /// The orange slice set is contiguous, 10410 to 10418, nine pieces.
    /// </summary>
    public const int    OrangeSliceBed              = 10410;

    public const int    OrangeSliceTable            = 10411;

    public const int    OrangeSliceChair            = 10412;

    public const int    OrangeSliceLamp             = 10413;

    public const int    OrangeSliceNightstand       = 10414;

    public const int    OrangeSliceRug              = 10415;

    public const int    OrangeSliceWardrobe         = 10416;

    public const int    OrangeSliceBookshelf        = 10417;

    public const int    OrangeSliceCouch            = 10418;

    public const int    LongFringeBlackRug          = 10419;

    public const int    EspressoCushionedSideCouch  = 10420;

    public const int    BlackCushionedSideCouch     = 10421;

    public const int    BlackOrnateOvalRug          = 10422;

    public const int    BrownOrnateOvalRug          = 10423;

    public const int    YellowDeepCouch             = 10424;

    public const int    RedBurstCouch               = 10425;

    public const int    LightGreyDiamondCouch       = 10426;

    public const int    BlueVelvetCouch             = 10427;

    public const int    BrownGeoCouch               = 10428;

    public const int    EarthyStripedCouch          = 10429;

    /// <summary>
    /// The three Withergate pieces at 10430 to 10432 are the highest values in the furniture range.
    /// </summary>
    public const int    WithergateCouch             = 10430;

    public const int    WithergateChair             = 10431;

    public const int    WithergateTable             = 10432;


    //---------------------------------------
    public const int    PlayerFarmStoneNode       = 16157;     
    /// <summary>
    /// PlayerFarmStoneNode at 16157 continues directly after StoneNode7 at 16156. ButterflyStatueA
    /// at 62222 is the largest value in the class.
    /// </summary>
    public const int    ButterflyStatueA            = 62222;

    /// <summary>
    /// Beds, sofas, nightstands and crafting stations use a lower band, 9000 to 9400. The crafting
    /// stations run 9350 to 9357 without a gap.
    /// </summary>
    public const int    Bed                       = 9000;
    public const int    NiceDoubleBed             = 9001;
    public const int    NiceSofa                  = 9101;
    public const int    NiceWoodenNightStand      = 9306;
    public const int    WoodenCounter             = 9307;
    public const int CraftingTable                = 9350;
    public const int    Furnace                   = 9351;
    public const int    Anvil                     = 9352;
    public const int    Loom                      = 9353;
    public const int    FurnitureTable            = 9354; 
    public const int    CookingPot                = 9355; 
    public const int    Grinder                   = 9356;
    public const int    LynnAnvil                 = 9357;
    public const int    NiceWoodenLamp            = 9400;   
    public const int    BunnySideTable            = 10007;
    public const int    BunnyWardrobe             = 10008;
    /// <summary>
    /// The bunny set is split: couch, table and lamp are 9007, 9017 and 9022, while side table and
    /// wardrobe are 10007 and 10008.
    /// </summary>
    public const int    BunnyCouch                = 9007;
    public const int    BunnyTable                = 9017;
    public const int    BunnyLamp                 = 9022;
    /// <summary>
    /// Foliage takes the eight values 16000 to 16007, with each suffix one more than its last
    /// digit.
    /// </summary>
    public const int    Foliage1                  = 16000;
    public const int    Foliage2                  = 16001;
    public const int    Foliage3                  = 16002;
    public const int    Foliage4                  = 16003;
    public const int    Foliage5                  = 16004;
    public const int    Foliage6                  = 16005;
    public const int    Foliage7                  = 16006;
    public const int    Foliage8                  = 16007;
    /// <summary>
    /// Forageables use the 16400s. Their numbers do not match the item they resemble:
    /// ManaTomeForageable is 16404, while SmallManaTome is 18003.
    /// </summary>
    public const int    BerryForageable           = 16400;
    public const int    MoneyBagForageable        = 16401;
    public const int    ManaTomeForageable        = 16404;
    public const int    ForageableChest           = 16405;
    public const int    RedMushroomForageable     = 16407;
    public const int    FireCrystalForageable     = 16408;
    public const int    EarthCrystalForageable    = 16409;
    public const int    BreakablePot              = 16410;
    public const int    DragonChest                     = 16411; 
    public const int    DungeonChest                    = 16412; 
    public const int    WaterCrystalForageable    = 16420;
    public const int    Berry                       = 16500;
    /// <summary>
    /// The pickups in the 18000s are different IDs from the forageables in the 16400s, even where
    /// the names describe the same kind of thing.
    /// </summary>
    public const int    SmallMoneyBag             = 18000;
    public const int    SmallManaTome             = 18003;
    public const int    LargeManaTome             = 18004;
    public const int    PizzaBox                    = 18005;
    public const int    Orb                         = 18010;
    public const int    Ticket                      = 18011;    
    /// <summary>
    /// The ore node values continue the ore-plus-15000 relation through CoalOreNode at 16106.
    /// </summary>
    public const int CopperOreNode = 16100;
    public const int IronOreNode = 16101;
    public const int AdamantOreNode = 16102;
    public const int MithrilOreNode = 16103;
    public const int SuniteOreNode = 16104;
    public const int GoldOreNode = 16105;
    public const int CoalOreNode = 16106;

    public const int    Sapphirenode               = 16125;
    public const int    Rubynode                   = 16126;
    public const int    Amethystnode               = 16127;
    public const int    Diamondnode                = 16128;
    public const int    Havenitenode               = 16129;
    /// <summary>
    /// The seven stone node variants take 16150 to 16156. Largerock1 is separate at 16175.
    /// </summary>
    public const int    StoneNode1                  = 16150; 
    public const int    StoneNode2                  = 16151; 
    public const int    StoneNode3                  = 16152; 
    public const int    StoneNode4                  = 16153; 
    public const int    StoneNode5                  = 16154; 
    public const int    StoneNode6                  = 16155; 
    public const int    StoneNode7                  = 16156;  
   
    public const int    Largerock1                  = 16175;   
    
    /// <summary>
    /// The floor tiles form their own small run, 17000 to 17002.
    /// </summary>
    public const int    WoodFloorTile               = 17000;
    public const int    StoneFloorTile              = 17001;
    public const int    WorkshopFloorTile           = 17002;
    /// <summary>
    /// The fruit trees take 16200 to 16210, with ClaudeAppleTree at 16201 between AppleTree and
    /// OrangeTree. The elven variants run Blueberry, Peach, Raspberry, Strawberry, unlike the base
    /// order, so an elven tree is not its base tree plus a fixed offset.
    /// </summary>
    public const int AppleTree = 16200;
    public const int    ClaudeAppleTree             = 16201;
    public const int    OrangeTree                  = 16202;
    public const int    BlueberryTree               = 16203;
    public const int    StrawberryTree              = 16204;
    public const int    PeachTree                   = 16205;
    public const int    RaspberryTree               = 16206;
    public const int    ElvenBlueberryTree          = 16207;
    public const int    ElvenPeachTree              = 16208;
    public const int    ElvenRaspberryTree          = 16209;
    public const int    ElvenStrawberryTree         = 16210;

    /// <summary>
    /// Non-fruit trees have their own band starting at 16300.
    /// </summary>
    public const int    OakTree                   = 16300;   
    public const int    NelvariTree                 = 16301;   

    /// <summary>
    /// These items form the contiguous run 21000 to 21010.
    /// </summary>
    public const int    RexCap                    = 21000;
    public const int    TopeesNotebook            = 21001;
    public const int    PetersLure                = 21002;
    public const int    JokeBook                  = 21003;
    public const int    JunsFlower                = 21004;
    public const int    Meat                      = 21005;
    public const int    GloriteCrystal            = 21006;
    public const int    Toolbox                   = 21007;
    public const int    AmandasBook               = 21008;
    public const int    AlbertsSword              = 21009;
    public const int    Medicine                  = 21010;
    /// <summary>
    /// The records take 2200 to 2227. There are twelve genre records at 2200 to 2211, then fifteen
    /// character records at 2212 to 2226, then one more genre record at 2227. The character records
    /// name the same fifteen characters as the keepsakes, but in a different order, so no fixed
    /// offset links a record to its keepsake.
    /// </summary>
    public const int    JazzRecord              = 2200;
    public const int    RegalRecord             = 2201;
    public const int    BossaRecord             = 2202;
    public const int    WaltzRecord             = 2203;
    public const int    CelticRecord            = 2204;
    public const int    LoFiRecord              = 2205;
    public const int    FolkRecord              = 2206;
    public const int    LullabyRecord           = 2207;
    public const int    MusicBoxRecord          = 2208;
    public const int    SentimentalRecord       = 2209;
    public const int    RainRecord              = 2210;
    public const int    GroovyRecord            = 2211;
    public const int    KittyRecord             = 2212;
    public const int    LuciaRecord             = 2213;
    public const int    LiamRecord              = 2214;
    public const int    CatherineRecord         = 2215;
    public const int    LynnRecord              = 2216;
    public const int    NathanielRecord         = 2217;
    public const int    JunRecord               = 2218;
    public const int    ClaudeRecord            = 2219;
    public const int    WornhardtRecord         = 2220;
    public const int    DariusRecord            = 2221;
    public const int    DonovanRecord           = 2222;
    public const int    XylaRecord              = 2223;
    public const int    IrisRecord              = 2224;
    public const int    VaanRecord              = 2225;
    public const int    AnneRecord              = 2226;
    public const int    ClassicalEDMRecord      = 2227;

    /// <summary>
    /// The spells take 301 to 306, but they are not declared in numeric order. FireBeam is the
    /// lowest at 301 and Earthquake the highest at 306.
    /// </summary>
    public const int    Vaccuumulus         = 302;
    public const int    RainCloud           = 303;
    public const int    Earthquake          = 306;
    public const int    Fireball            = 305;
    public const int    FireBeam            = 301;
    public const int    ChainLightning      = 304;

    /// <summary>
    /// WishBottle stands alone at 42001, with no other ID in the 40000s.
    /// </summary>
    public const int WishBottle           = 42001;
    

        
    //---Wallpaper
    public const int    BasicWallpaper              = 9600;
    /// <summary>
    /// The wallpapers form one unbroken run from 9600 to 9625, twenty-six entries, so a new
    /// wallpaper after ArtDecoPurpleWallpaper would take 9626.
    /// </summary>
    public const int    FlowerWallpaper             = 9601;
    public const int    WithergateWallpaper         = 9602;
    public const int    VintageWallpaper            = 9603;
    public const int    EarthyGridWallpaper         = 9604;
    public const int    PinkRosebudWallpaper        = 9605;
    public const int    PurpleGridWallpaper         = 9606;
    public const int    PurpleStripedWallpaper      = 9607;
    public const int    ParchmentWallpaper          = 9608;
    public const int    RetroStripedWallpaper       = 9609;
    public const int    BlueDiamondWallpaper        = 9610;
    public const int    BunnyWallpaper              = 9611;
    public const int    PurpleVintageWallpaper      = 9612;
    public const int    RedBrickWallpaper           = 9613;
    public const int    BrownBrickWallpaper         = 9614;
    public const int    NiceBlueWallpaper           = 9615;
    public const int    NiceGreenWallpaper          = 9616;
    public const int    NiceIvoryWallpaper          = 9617;
    public const int    NiceLightBlueWallpaper      = 9618;
    public const int    BlueStripedWallpaper        = 9619;
    public const int    WithergateRoyaltyWallpaper  = 9620;
    public const int    PurpleGoldArchWallpaper     = 9621;
    public const int    GreyBrickWallpaper          = 9622;
    public const int    StainedGlassPurpleWallpaper = 9623;
    public const int    NavyWithergateWallpaper     = 9624;
    public const int    ArtDecoPurpleWallpaper      = 9625;
}
