/*
 * Shows one score row: Init binds child parts by name at Awake, UpdateField writes rank, position
 * sprite, name and score, Select toggles highlight and collider, and UpdateAvatar displays a
 * texture.
 */
using UnityEngine;

/*
 * Game Score panel
 */ 
public class FieldUI : MonoBehaviour {

	[SerializeField]
	Color[] _Colors;
	[SerializeField]
	Sprite[] _PositionSprites;
	[SerializeField]
	SpriteRenderer avatar_img, leader_img;
	[SerializeField]
	TextMesh name_txt, position_txt;
	[SerializeField]
	GameObject selection;

	bool _Initialized = false;

	void Awake() {
		_Initialized = false;
		Init();
	}

	public void UpdateField (string playername, int score, int rank) {

		// Name plus score digits is capped at 23 characters; e.g. score 12345 with a 20-character
		// name makes 25, so the name becomes 17 characters plus "...".
		int scoreLength = score.ToString().Length;
		if (playername.Length + scoreLength > 23) {
			playername = playername.Substring(0, 22 - scoreLength) + "...";
		}

		position_txt.text = (rank == 0) ? "-": rank.ToString();
		// Ranks above 4 share the last sprite, so five sprites are needed.
		leader_img.sprite = _PositionSprites[Mathf.Clamp(rank, 0, 4)];
		// Scores of zero or below show the name alone.
		name_txt.text = playername + ((score <= 0)?string.Empty:" - "+ score.ToString("N0"));
    }

	public void Select(bool enabled) {
		selection.SetActive(enabled);
		GetComponent<BoxCollider>().enabled = enabled;
		name_txt.color = (!enabled)? new Color(0.88f, 0.51f, 0.07f) : Color.white;
	}
		
    public void UpdateAvatar(Texture2D image) 
    {
        if (image != null) 
        {
            this.avatar_img.enabled = true;
            this.avatar_img.sprite = Sprite.Create(image, new Rect(0f, 0f, image.width, image.height), new Vector2(0.5f, 0.5f), 2f);
            AvatarsCache.Instance.AddAvatar(image);
        }
    }

	public void HideAvatar() {
        this.avatar_img.enabled = false;
    }

    public void ShowPlayer() {
		if (selection.activeInHierarchy) {
		}
    }

	void Init() {
		// Overwrites any inspector references with children found by these exact names.
		avatar_img = transform.Find("avatar_img").GetComponent<SpriteRenderer>();
		leader_img = transform.Find("leader_img").GetComponent<SpriteRenderer>();
		name_txt = transform.Find("name_txt").GetComponent<TextMesh>();
		position_txt = transform.Find("position_txt").GetComponent<TextMesh>();
		selection = transform.Find("selection").gameObject;

		_Initialized = true;
	}

	public bool IsInitialized {
		get {
			return _Initialized;
		}
	}
}
