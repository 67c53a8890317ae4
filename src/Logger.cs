/*
 * Persistent singleton that appends race records to a per-day text file under persistentDataPath.
 * StartRace stamps the start time that the log header and RaceDuration use.
 */
using UnityEngine;

public class Logger : MonoBehaviour
{
    #region Singleton

    private static Logger s_Instance;
    public static Logger Instance { get { return s_Instance; } }

    private int _RaceID;
    private System.DateTime _RaceStart;

    private string filePath;


    private void Awake()
    {
        // Only the first instance becomes the singleton.
        if (s_Instance == null)
            s_Instance = this;

        DontDestroyOnLoad(this.gameObject);
    }

    #endregion


    #region Methods

    public void StartRace()
    {
        _RaceStart = System.DateTime.Now;
    }


    public void Log(string text)
    {
        if (Instance == null) return;
        // The file name comes from the current date, so logging after midnight writes to a new
        // file.
        filePath = "" + Application.persistentDataPath + "/" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
        // The header's id increases by one on every Log call, followed by the play mode and the
        // start time in long time format.
        text = string.Format("Race ID {0} [{1}] [{2}]\n", ++_RaceID, Global.playModeType.ToString(), _RaceStart.ToString("T")) + text;
        
        if (System.IO.File.Exists(filePath))
        {
            System.IO.File.AppendAllText(filePath, text);
        }
        else {
            System.IO.File.WriteAllText(filePath, text);
        }
    }

    #endregion

    #region Properties

    public System.TimeSpan RaceDuration
    {
        get
        {
            // Before StartRace is called, the duration is zero.
            if (_RaceStart == System.DateTime.MinValue) return new System.TimeSpan();
            return System.DateTime.Now - _RaceStart;
        }
    }

    #endregion
}
