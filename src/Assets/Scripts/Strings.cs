using UnityEngine;

public class Strings : MonoBehaviour
{
	//
	// This static variable is for the singleton.
	//
	protected static Strings instance;

	//
	// These public variables can be modified within the Unity editor.
	//
	public TextAsset strings;

	//
	// This static field is the parsed string table.
	//
	private static SimpleJSON.JSONNode stringTable;

	//
	// Setup the singleton with sanity checks.
	//
	public void Awake()
	{
		//
		// If we already have a reference to the singleton and it is not us, destroy this
		// object before it inits in case it has other components that will init too.
		//
		if (instance != null && instance != this)
		{
			// Returns at once so a duplicate never replaces the instance or reparses the table.
			Destroy(gameObject);
			return;
		}

		//
		// Setup the singleton reference.
		//
		instance = this;

		//
		// Make sure we don't destroy this instance when new scenes are loaded.
		//
		DontDestroyOnLoad(gameObject);

		//
		// Store our handle to the string table.
		//
		stringTable = SimpleJSON.JSON.Parse(strings.text);
	}

	//
	// Use this to get a string by key.
	//
	public static string Get(string key)
	{
		//
		// Get the current language as a string.
		//
		string systemLanguage = string.Empty + Application.systemLanguage;

		//
		// Check if a string for the current language exists.
		//
		if (stringTable[systemLanguage] == null)
		{
			//
			// Default to English (default catch-all).
			//
			systemLanguage = string.Empty + SystemLanguage.English;
		}

		//
		// Split up the key into its components (using the / delimiter).
		//
		string[] keyComponents = key.Split('/');

		//
		// Loop over all the different components looking for the proper key.
		//
		SimpleJSON.JSONNode curNode = stringTable[systemLanguage];
		// Each '/' segment descends one level, so "menu/start" reads
		// table[language]["menu"]["start"]. Awake must have run first, since the table is static.
		for (int i = 0; i < keyComponents.Length; i++)
		{
			//
			// If there is no node left to parse, it means we didn't find it.
			//
			if (curNode == null)
			{
				// A missing key returns visible marker text containing the key instead of
				// throwing. This also applies when English itself is absent.
				return "ERROR: \"" + key + "\"";
			}

			//
			// Look through the next key component.
			//
			curNode = curNode[keyComponents[i]];
		}

		//
		// If there is no node left to parse, it means we didn't find it.
		//
		if (curNode == null)
		{
			return "ERROR: \"" + key + "\"";
		}

		//
		// Return the string for this node.
		//
		return curNode.Value;
	}
}
