/*
 * Opens the binary save file in the persistent data path, deserializes it as the game's persisted
 * data and writes that data as indented JSON to new.txt in the same folder.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class Test : MonoBehaviour
{
    private const string DATA_SAVEFILE_NAME = "/gameData.dat";

   
    
    private void Start()
    {
        string filePath = Application.persistentDataPath + DATA_SAVEFILE_NAME;
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        using FileStream fileStream = File.Open(filePath, FileMode.Open);
        GamePersistance.Data data = (GamePersistance.Data)binaryFormatter.Deserialize(fileStream);

        File.WriteAllText(Application.persistentDataPath + "/new.txt", JsonUtility.ToJson(data, true));
    }
}
