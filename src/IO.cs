/*
 * Keeps sensitivity, volume and best-score settings in memory and mirrors them to gameData.dat as
 * JSON under persistentDataPath. Awake loads the file; the first instance becomes data and
 * survives scene loads, while later copies are destroyed. Save writes every field. Load reads them
 * back, and when the file is missing or unreadable it falls back to Clear, which writes defaults
 * and loads again.
 */
using UnityEngine;
using System.IO;
using System;

public class IO : MonoBehaviour
{
    /// <summary>
    /// Points at the most recently awoken instance, while data keeps the first one.
    /// </summary>
    public static IO io;

    public static IO data;
	public float sensivity;

	public float music_volume;
    public float sound_volume;
    public int bs_arcade;
    public int bs_time;
    public float bs_distance;

    void Awake()
    {
        io = this;
        Load();
		if (data == null)
        {
            DontDestroyOnLoad(gameObject);
            data = this;
        }
        else if (data != this)
        {
			Destroy(gameObject);
        }
    }

    void OnApplicationQuit()
    {
        Save();
    }

    public void Save()
    {
        DataFile dataFile = new DataFile();
        dataFile.sensivity = sensivity;
        dataFile.music_volume = music_volume;
        dataFile.sound_volume = sound_volume;
        dataFile.bs_arcade = bs_arcade;
        dataFile.bs_time = bs_time;
        dataFile.bs_distance = bs_distance;

        File.WriteAllText(Application.persistentDataPath + "/gameData.dat", JsonUtility.ToJson(dataFile));
    }

    public void Load()
    {
        try
        {
            if (File.Exists(Application.persistentDataPath + "/gameData.dat"))
            {
                DataFile dataFile = JsonUtility.FromJson<DataFile>(File.ReadAllText(Application.persistentDataPath + "/gameData.dat"));

                sensivity = dataFile.sensivity;
				music_volume = dataFile.music_volume;
                sound_volume = dataFile.sound_volume;

                bs_arcade = dataFile.bs_arcade;
                bs_time = dataFile.bs_time;
                bs_distance = dataFile.bs_distance;
            }
            else
            {
                Clear();
            }
        }
        catch (Exception e)
        {
            // Any read or parse error is logged and the file is replaced by defaults.
            Debug.Log(e.Message);
            Clear();
        }
    }

    public void Clear()
    {
        DataFile dataFile = new DataFile();

        dataFile.sensivity = 2.5f;
        dataFile.music_volume = 0.3f;
        dataFile.sound_volume = 1f;
        dataFile.bs_arcade = 0;
        dataFile.bs_time = 0;
        dataFile.bs_distance = 0;

        File.WriteAllText(Application.persistentDataPath + "/gameData.dat", JsonUtility.ToJson(dataFile));

        // Loading the file just written sets the live fields through the same path as a normal
        // load.
        Load();
    }

    /// <summary>
    /// Serializable so that JsonUtility maps these public fields to JSON keys by name.
    /// </summary>
    [Serializable]
	public class DataFile
	{
        public float sensivity;
        public float music_volume;
		public float sound_volume;
        public int bs_arcade;
        public int bs_time;
        public float bs_distance;
    }
}
