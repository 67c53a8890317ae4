/*
 * Lazily loads the "freeBike" table once into a static field and reads free bike and stage ids
 * from its rows.
 */
using UnityEngine;
using MIVEFEN.GoogleDriveAccess;

public class FreeBikeData {	
    private static bool Init;
    private static TSVData data;
		
	public static void Initialize()
	{
        if(!Init)
        {
            data = TSVManager.Instance.LoadTSV("freeBike");
            Init = true;
        }
	}

	public static int GetFreeBikesAmount(){
		if (!Init) {
			Initialize();
		}
		return data.Count;
	}

	public static int GetFreeBikeId(int row){
		if (!Init) {
			Initialize();
		}
		// Row indexes the loaded table; the cell must parse as an integer or int.Parse throws.
		return int.Parse(data[row]["car_id"]);
	}

	public static int GetStageId(int row){
		if (!Init) {
			Initialize();
		}
		return int.Parse(data[row]["stage_motor_id"]);
	}
}
