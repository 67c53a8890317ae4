/*
 * Shows the lower strip of the stage panel, which holds the three-star reward and either the
 * multiplayer block or the free-bike info, depending on whether the current stage's free bike is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageMenuBottom : MonoBehaviour {

	[SerializeField]
	private Text _3StarsReward;

	[SerializeField]
	private SlidingPanelByPivot _slidePanel;

	public GameObject multiplayer;
	public GameObject freeBikeInfo;

	public void UpdateReward()
	{
		multiplayer.SetActive(!StageController._CurentStageController.freeBike.activeSelf);
		freeBikeInfo.SetActive(StageController._CurentStageController.freeBike.activeSelf);
		_3StarsReward.text = InGameTSVManager.instance.GetReward(StageController.s_currentStageID, 3).ToString();
	}

    /// <summary>
    /// Sliding the panel also syncs the multiplayer UI: story mode refreshes it, and any other mode
    /// hides it.
    /// </summary>
    public void Show(bool show, bool instant = false)
    {
        _slidePanel.Slide(show, instant);
        if (Multiplayer.isStoryMode)
        {
            MultiplayerStage.RefreshUI();
        }
        else
        {
            MultiplayerStage.Instance.Hide();
        }
    }

}
