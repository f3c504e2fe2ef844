/*
 * Builds random names by joining a random prefix to a random suffix. Start calls TestGenerator,
 * which logs both list sizes and ten sample names.
 */
using UnityEngine;

public class NameGenerator : MonoBehaviour 
{
	public edTypes eds_a;

	/// <summary>
	/// The first part of each name. Any entry can pair with any suffix.
	/// </summary>
	private string[] prefixList = new string[] { 
		"Reginald",
		"Mortimer",
		"Rot",
		"Evil",
		"Blarg",
		"Black",
		"Red",
		"Blood",
		"Kitty",
		"Wimper",
		"Puppy",
		"Winter",
		"Hate",
		"Hungry",
		"Thirsty",
		"Pus",
		"Poopy",
		"Snappy",
		"Turtle",
		"Sloth",
		"Itchy",
		"Candy",
		"Snot",
		"Nippy",
		"Slappy",
		"Midget",
		"Little",
		"Big",
		"Love",
		"Throb",
		"Slime",
		"Moist",
		"Splat",
		"Sticky",
		"Pink",
		"Rainbow",
		"Happy",
		"Burning",
		"Chirpy",
		"Bile",
		"Vile",
		"Smeg",
		"Cheese",
		"Spew",
		"Vomit",
		"Sweat",
		"Milk",
		"Glitter",
		"Cool",
		"Wet",
		"Dry",
		"Hot",
		"Teenytiny",
		"Steamy",
		"Fancy",
		"Noodle",
		"Grease",
		"Cream",
		"Smog",
		"Putrid",
		"Rancid",
		"Sour",
		"Foul",
		"Noxious",
		"Tainted",
		"Infected",
		"Soggy",
		"Dank",
		"Dingle",
		"Ooze",
		"Clammy",
		"Kill",
		"Razor",
		"Rage",
		"Angry",
		"Spit",
		"Drool",
		"Saggy",
		"Dancing",
		"Sweet",
		"Tickle",
		"Perky",
		"Lovely",
		"Smooth",
		"Sooky",
		"Goo",
		"Twerk",
		"Twisted",
		"Squelch",
		"Squish",
		"Smoosh",
		"Juicy",
		"Drippy",
		"Droopy",
		"Rough",
		"Thick",
		"Flaccid",
		"Tough",
		"Jiggly",
		"Fat",
		"Daddy",
		"Mummy",
		"Pudgy"
									  };
	/// <summary>
	/// The second part of each name, appended directly to the prefix.
	/// </summary>
	private string[] suffixList = new string[] { 
	"gut",
	"face",
	"head",
	"teeth",
	"nose",
	"horns",
	"warts",
	"toes",
	"ears",
	"feet",
	"heart",
	"tears",
	"butt",
	"cheeks",
	"scrot",
	"turd",
	"fingers",
	"lungs",
	"dong",
	"flesh",
	"hands",
	"flaps",
	"gooch",
	"hole",
	"talons",
	"veins",
	"cuddles",
	"kisses",
	"toungue",
	"knees",
	"elbows",
	"pits",
	"claws",
	"paws",
	"hair",
	"scalp",
	"lobes",
	"boils",
	"nostrils",
	"wrinkles",
	"glands",
	"skin",
	"breath",
	"corpse",
	"nipples",
	"back",
	"berries",
	"fur",
	"saurus",
	"zor",
	"burps",
	"featus",
	"smash",
	"bite",
	"chew",
	"licks",
	"drinker",
	"memes",
	"baby",
	"pustules",
	"doodle",
	"poop",
	"slave",
	"palms",
	"chode",
	"belly",
	"tumtum",
	"gums",
	"tonsils",
	"fist",
	"pimple",
	"skar",
	"crawl",
	"rag",
	"scraper",
	"eater",
	"bone",
	"skull",
	"ribs",
	"spleen",
	"pelvis",
	"boobies",
	"shart",
	"pants",
	"grip",
	"clasp",
	"fart",
	"scrape",
	"disease",
	"virus",
	"plague",
	"mittens",
	"bits",
	"sack",
	"maggot",
	"wench",
	"nugget",
	"prawn",
	"glob",
	"gristle"
									  };

	// Use this for initialization
	void Start () {
	
		// Generates names every time this component starts, for logging only.
		TestGenerator();
	}

	void TestGenerator()
	{
		Debug.Log( prefixList.Length + " " + suffixList.Length );
		// Collects ten names, one per line, and logs them as a single entry.
		string names = string.Empty;
		for( int i=0; i<10; i++ )
		{
			names += GenerateName() + "\n";
		}
		Debug.Log( names );
	}

	// Generate name from prefix and suffix
	public string GenerateName()
	{
		// Integer Random.Range excludes its upper bound, so both indices stay inside their lists.
		// The prefix and suffix are picked independently and uniformly.
		string prefix = prefixList[ Random.Range( 0, prefixList.Length ) ];
		string suffix = suffixList[ Random.Range( 0, suffixList.Length ) ];
		
		// No separator is inserted, so "Red" and "face" give "Redface".
		string fullName = prefix + suffix;

		return fullName;
	}
}
