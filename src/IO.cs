using UnityEngine;
using System.IO;
using System;

/// <summary>
/// Persists settings and best scores as JSON in gameData.dat under persistentDataPath. The first
/// instance survives scene loads; later ones destroy themselves.
/// </summary>
public class IO : MonoBehaviour
{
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
        // io always points at the newest instance, even one about to be destroyed, while data
        // keeps the first.
        io = this;
        // Load runs before the duplicate check, so every copy reads the file once.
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
        DataFile data = new DataFile();
        data.sensivity = sensivity;
        data.music_volume = music_volume;
        data.sound_volume = sound_volume;
        data.bs_arcade = bs_arcade;
        data.bs_time = bs_time;
        data.bs_distance = bs_distance;

        // The whole file is rewritten on each save; a failed write throws out to the caller.
        File.WriteAllText(Application.persistentDataPath + "/gameData.dat", JsonUtility.ToJson(data));
    }

    public void Load()
    {
        try
        {
            if (File.Exists(Application.persistentDataPath + "/gameData.dat"))
            {
                DataFile data = JsonUtility.FromJson<DataFile>(File.ReadAllText(Application.persistentDataPath + "/gameData.dat"));

                sensivity = data.sensivity;
				music_volume = data.music_volume;
                sound_volume = data.sound_volume;

                bs_arcade = data.bs_arcade;
                bs_time = data.bs_time;
                bs_distance = data.bs_distance;
            }
            else
            {
                Clear();
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            Clear();
        }
    }

    public void Clear()
    {
        DataFile data = new DataFile();

        // Defaults: sensitivity 2.5, music 0.3, sound 1, all best scores 0.
        data.sensivity = 2.5f;
        data.music_volume = 0.3f;
        data.sound_volume = 1f;
        data.bs_arcade = 0;
        data.bs_time = 0;
        data.bs_distance = 0;

        File.WriteAllText(Application.persistentDataPath + "/gameData.dat", JsonUtility.ToJson(data));

        // Reloads the written file into the fields; if Load then fails it calls Clear again, with
        // no limit.
        Load();
    }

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
