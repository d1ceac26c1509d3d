using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads one language from a JSON file into key-value pairs; Initialize must run before any lookup.
/// </summary>
public class LocalizationManager : SingletonMonobehaviour<LocalizationManager>{
	//****************************************************************
	//  Main Elements
	//****************************************************************
	private const string defaultLanguageFile = "english.json";
	private const string missingText = "Missing";
	private SystemLanguage userSystemLanguage;
	private Dictionary<string, string> localizedText;
	private bool ready;
	
	//****************************************************************
	//  MonoBehavious PUBLIC and PRIVATE methods
	//****************************************************************
	private void Awake() {
		// IsReady stays false until Initialize has finished.
		ready = false;
	}//End of Awake method
	
	//*********************************
	//MonoBehaviorus Indepent methods -
	//*********************************
	
	/// <summary>Initialice the component and extracts to a dictionary all key-values extracted ifrom the defined languge file loaded
	/// </summary>
	public void Initialize(){
		//Initializes the dictionary
		localizedText = new Dictionary<string, string>();

		//Copy the user local systema language
		userSystemLanguage = Application.systemLanguage;
		
		//Check for available languages
		LanguageScriptableObject[] languageScriptables 
			= Resources.LoadAll<LanguageScriptableObject>("Localization");
		foreach(LanguageScriptableObject languageScriptable in languageScriptables){
			// Every asset whose key matches the system language is loaded into the same
			// dictionary.
			if(userSystemLanguage.Equals(languageScriptable.languageFile.key)){
				LoadLocalizedTextFromLanguage(languageScriptable.languageFile.value);
			}
		}
		
		//If is not loaded, the default language is used
		if(localizedText.Count == 0) {
			LoadLocalizedTextFromLanguage(defaultLanguageFile);			
		}
		
		ready = true;		
	}//End of Initialize method

	/// <summary>True if the language was successfully loaded
	/// </summary>
	/// <returns>A bool with the result</returns>
	public bool IsReady(){ 
		return ready;
	}//End of IsReady method

	/// <summary>Gets the localized text, if it is misin then Missing label is setted
	/// </summary>
	/// <param name="_key">The key which the value is proceeded to localized</param>
	/// <returns>The localized text or the missing label</returns>
	public string GetLocalizedText(string _key) {
		// Absent keys give the Missing label; before Initialize the dictionary is null.
		string result = missingText;
		if(localizedText.ContainsKey(_key)){
			result = localizedText[_key];
		}
		return result;		
	}//End of GetLocalizedText method

	/// <summary>Reads the Json file and extracts all the key-value pairs to a dictionary for further called through GetLocalizedText
	/// </summary>
	/// <param name="_languageFile">Any of the provided languages at the moment</param>
	private void LoadLocalizedTextFromLanguage(string _languageFile) {	
		string loaded = string.Empty;
		string filePath = Path.Combine(Application.streamingAssetsPath, _languageFile);
		
		//It is located into a strange path
		if(Application.platform.Equals(RuntimePlatform.Android)){
			//Creates a WWW file loader 
			WWW localFile = new WWW(filePath);
			
			//Waits for the WWW variable to be loaded
			while(!localFile.isDone);
			loaded = localFile.text;			
			localFile.Dispose();
		}else if(File.Exists(filePath)){
			loaded = File.ReadAllText(filePath);			
		}		
		
		//If there is any information then extract the key-value pairs
		if(loaded != string.Empty){
			//Creates the struct to load all KV items from the json file
			LocalizationData data = JsonUtility.FromJson<LocalizationData>(loaded);			
			
			//Loads all the languages file information to a dictionary to assign the number of KV elements
			for(int k = 0;k < data.items.Length; k++){
				// Dictionary.Add throws on a duplicate key, so a key repeated in one file or
				// across loaded files stops the load.
				localizedText.Add(data.items[k].key, data.items[k].value);
			}
		}
	}//End of LoadLocalizedTextFromLanguage method	
}//End of LocalizationManager class
