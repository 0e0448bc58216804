/*
 * Builds random player names from static tables with UnityEngine.Random: a first name picked by
 * the fighter's sex, a full name with a Sir or Lady title and a surname chosen by kill and
 * experience totals, and a suffix based on how often SaveSystem has seen the name before. That
 * suffix may be a Roman numeral, which GetRomanNumeral builds from the number's digits read in
 * reverse through GetReversedCharArray.
 */
using UnityEngine;
using System;

public class PlayerNameGenerator
{
	public static string[] MALE_NAMES = {
		"Sparticus", "Thorr", "Rashi", "Byeson", "Lamont", "Stark", "Kechorro", "Smykal", "Helis", "Elmburach", "Emage", "Ightdan", "Burough", "Throiaser", "Raranen", "Waret",
		"Untmor", "Elmysh", "Anglye", "Tanyery", "Polrayu", "Aold", "Loche", "Tanoru", "Turech", "Tinadu","Ardusteng", "Elmvor", "Cheum", "Ytion", "Tinvesos", "Sultasril",
		"Ildad", "Zeilor", "Ukimok", "Mokom","Chabur", "Dusev", "Nalid", "Lyevesad", "Raknal", "Hatward", "Vorydyn", "Kimgrad", "Anril", "Irbur", "Teseas", "Hatque","Chairyn", "Umny", "Untin", "Risoim", "Agert", "Muig",
		"Emiss", "Rynban", "Phodarsam", "Achys", "Aradmos", "Nyxil", "Toriroth", "Ingus", "Shaest", "Rothath", "Athen", "Lathyer", "Chait", "Nyaque", "Ideno", "Zuirt",
		"Chep", "Unaso", "Wepol", "Inekalest", "Polo", "Nozeh", "Cheib", "Delorm", "Briar", "Deldan", "Essan", "Radp", "Ardvesi", "Polyrad", "Irque", "Imran",
		"Laeng", "Taiaf", "Cogosed", "Delzcer", "Eaugho", "Iryerurn", "Echrod","Ingun", "Selino", "Inarg", "Tonir", "Iriso", "Vesoth", "Taiso", "Navap", "Riside", "Pertin", "Neted",
		"Essom", "Smyril", "Taigar", "Kelapol", "Nusos", "Toirt", "Nalsay", "Shys", "Yatho", "Bal", "Betim", "Inenran", "Goxah", "Agen", "Endhat", "Undros",
		"Ghard", "Kuor", "Akinu", "Enthokim", "Aquo", "Yiranusk", "Eli", "Will", "Zac"
	};

	public static string[] FEMALE_NAMES = {
		"Sparticia", "Thorra", "Rashia", "Byesona", "Lamontte", "Starka", "Kaychoora", "Helisa", "Emage", "Throiasa", "Raranene", "Warette", "Untmorria", "Elmys", "Anglyea", "Tany",
		"Polraya", "Aolda","Locha", "Tanorie", "Turecha", "Tinada","Arda", "Elmva", "Cheuma", "Ytia",
		"Tinvesie", "Sultasrille", "Ildada", "Zeale", "Ukime", "Mokomy","Chaburrea", "Duseva", "Nalide", "Lyevesade", "Raknale", "Hatwardra", "Vorydia", "Kimgra", "Anrilla", "Irba", "Tesea", "Hatquella",
		"Chairyn", "Umny", "Untina", "Risoimma", "Agerti", "Muigi","Emissa", "Rynbanna", "Phodarsa", "Achysi", "Aradmosse", "Nyxile", "Torira", "Ingustche", "Shaesta", "Rotha",
		"Athena", "Lathie", "Chaitte", "Nyaqua", "Ideni", "Zuirtta", "Cheperie", "Unasa", "Wepolla", "Ineka", "Polaqua", "Nozeha", "Cheiba", "Delormi", "Braire", "Deldanne",
		"Essanna", "Radpia", "Ardvessa", "Polyrade", "Irquia","Imranni", "Laengale", "Taiafe", "Cogosa", "Delza", "Eaugha", "Irye", "Echrodi","Inga", "Selina", "Ina", "Toni", "Irisa", "Vestha", "Taisa", "Navape", "Riside", "Pertinna", "Netede",
		"Essomi", "Smyrilla", "Taigarra", "Kelapolli", "Nusisy", "Toirty", "Nalsay", "Shys", "Yathi", "Balla", "Betimy", "Inenranne", "Goxahanna", "Agenna", "Endhatti", "Undrissa",
		"Gharda", "Kuory", "Akinie", "Enthokimma", "Aqueula",  "Yira", "Anya"
	};

	public static string[] HIGH_KILL_SURNAMES = {
		"the Rightous", "the Worthy", "the Slayer", "the Powerful", "the Mighty"
	};

	public static string[] LOW_KILL_SURNAMES = {
		"the Weak", "the Frightened", "the Meek", "the Soft-Spoken", "the Breakable"
	};

	public static string[] HIGH_XP_SURNAMES = {
		"the Experienced", "the Successful", "the Wise", "the Sage", "the Leveled-Uppiest"
	};

	public static string[] LOW_XP_SURNAMES = {
		"the Stupid", "the Dumbface", "the Slow", "the Rash", "the Fertilizer"
	};

	public const string NAME_ROOT_MALE = "Sir";
	public const string NAME_ROOT_FEMALE = "Lady";
	public const int HIGH_XP_CUTOFF = 75;
	public const int HIGH_KILLS_CUTOFF = 30;

	public static string GetRandomPlayerName(PlayerFighter p)
	{
		string name = string.Empty;
		if (p.IsMale())
		{
			// Random.Range with int arguments excludes the upper bound, so the index stays between
			// 0 and Length - 1.
			name = MALE_NAMES[UnityEngine.Random.Range(0, MALE_NAMES.Length)];
		}
		else
		{
			name = FEMALE_NAMES[UnityEngine.Random.Range(0, FEMALE_NAMES.Length)];
		}

		return name;
	}

	public static string GetPlayerFullName(string baseName, bool isMale, int killCount, int xpGathered)
	{
		// Range(0, 10) gives 0 to 9, so 0 to 5 (six in ten) picks low-kill surnames and 6 to 9
		// picks low-XP ones; high kills then take precedence over high XP.
		string[] surnameOptions = UnityEngine.Random.Range(0, 10) <= 5 ? LOW_KILL_SURNAMES : LOW_XP_SURNAMES;
		if (killCount >= HIGH_KILLS_CUTOFF)
		{
			surnameOptions = HIGH_KILL_SURNAMES;
		}
		else if (xpGathered >= HIGH_XP_CUTOFF)
		{
			surnameOptions = HIGH_XP_SURNAMES;
		}

		string fullName = string.Empty;
		if (isMale)
		{
			// The title and first name share one line and the surname goes on a second line after
			// the newline.
			fullName = NAME_ROOT_MALE + " " + baseName + "\n" + surnameOptions[UnityEngine.Random.Range(0, surnameOptions.Length)];
		}
		else
		{
			fullName = NAME_ROOT_FEMALE + " " + baseName + "\n" + surnameOptions[UnityEngine.Random.Range(0, surnameOptions.Length)];
		}

		return fullName;
	}

	public static string GetPlayerSuffix(string playerName)
	{
		int playerCount = SaveSystem.GetPlayerNameCount(playerName);
		if (playerCount > 0)
		{
			if (playerCount == 1)
			{
				// With one earlier holder of the name, values 0 to 2 give a three-in-ten chance of
				// " Jr."; otherwise control falls through to the numeral.
				if (UnityEngine.Random.Range(0, 10) <= 2)
				{
					return " Jr.";
				}
			}
			else if (playerCount == 2)
			{
				// With two earlier holders, only the value 1 out of 25 gives " Jr. Jr.", otherwise
				// the numeral is used.
				if (UnityEngine.Random.Range(0, 25) == 1)
				{
					return " Jr. Jr.";
				}
			}

			// The numeral is the count plus one, so a name already saved twice gets " III".
			return " " + GetRomanNumeral(playerCount + 1);
		}

		return string.Empty;
	}

	public static string GetRomanNumeral(int number)
	{
		// Rows are digit places from ones to thousands, and the thousands row stops at 3, so 1 to
		// 3999 map to numerals; zero yields an empty string.
		string[][] theRomanNumeralM = new string[][] {
			new string[] {string.Empty, "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX"}, //ones digit
			new string[] {string.Empty, "X", "XX", "XXX", "XL", "L", "LX", "LXX", "LXXX", "XC"}, //tens digit
			new string[] {string.Empty, "C", "CC", "CCC", "CD", "D", "DC", "DCC", "DCCC", "CM"}, //hundreds digit
			new string[] {string.Empty, "M", "MM", "MMM"} //thousands digit
		};
		// Reversing the decimal text puts the ones digit at index 0 to match the row order, so 47
		// becomes '7', '4'.
		char[] decArray = GetReversedCharArray(number.ToString());
		string roman = string.Empty;
		// Going from the highest index down appends the largest place first: for 47, row 1 digit 4
		// gives "XL", then row 0 digit 7 gives "VII", making "XLVII".
		for (int i = decArray.Length - 1; i >= 0; i--)
		{
			roman += (theRomanNumeralM[i][Int32.Parse(decArray[i].ToString())]);
		}
		return roman;
	}

	public static char[] GetReversedCharArray(string str)
	{
		char[] arr = new char[str.Length];
		// Characters are swapped from both ends toward the middle into a new array, so the input
		// string is left untouched.
		for (int i = 0; i < str.Length / 2; i++)
		{
			arr[i] = str[str.Length - 1 - i];
			arr[str.Length - 1 - i] = str[i];
		}
		// An odd length leaves the middle character unswapped, so it is copied here; for "123",
		// '2' goes to index 1.
		if (str.Length % 2 == 1)
		{
			arr[str.Length / 2] = str[str.Length / 2];
		}
		return arr;
	}
}
