/*
 * Dresses a player's skinned mesh in costumes. LoadCharacter takes head, body, glove and foot
 * costumes from the user's equipped items, or from the character defaults when user is null. For
 * non-human players it swaps head and body for ids looked up by code and rarity level. It then
 * textures the mesh and attaches parts through the sibling CBody. EquipCostume maps one costume
 * type onto one or two ChangePart calls. ChangePart resolves the CBody anchor transform and
 * forwards the change to CBody.
 */
using UnityEngine;

//그라운드 안에 있는 플레이어 메시
public class CPlayerMesh : MonoBehaviour {
	protected Rigidbody _r;
    protected Transform _t;
	
	private SkinnedMeshRenderer _smr;

	protected virtual void Awake() {
        _r = rigidbody;
        _t = transform;
	}
	
	protected virtual void Start() {
	}

	protected virtual void Update() {
	}

	protected virtual void FixedUpdate() {
	}

	[HideInInspector]
	public Animator _anim;

	/// <summary>
	/// Costumes come from the user's equipped items when a user is given, otherwise from the
	/// character defaults; character is only read when user is null.
	/// </summary>
	public void LoadCharacter(string code, CCharacter character, CUserCharacter user, bool isHuman, CPlayerRole role = CPlayerRole.attacker) {
		CCostume head, body;
		// Only the attacker role gets a glove; for any other role it stays null and no hand parts
		// are added.
		CCostume glove = null;
		CCostume foot;

		if(user != null) {
			head = CPlayerSetting.FindCostume(user.Head);
			body = CPlayerSetting.FindCostume(user.Body);
			
			if(role == CPlayerRole.attacker) {
				glove = CPlayerSetting.FindCostume(user.Glove);
			}

			foot = CPlayerSetting.FindCostume(user.Foot);
		}
		else {
			head = CPlayerSetting.FindCostume(character.head);
			body = CPlayerSetting.FindCostume(character.body);

			if(role == CPlayerRole.attacker) {
				glove = CPlayerSetting.FindCostume(character.glove);
			}

			foot = CPlayerSetting.FindCostume(character.foot);
		}

		// Non-human players get head and body swapped. The level of the first lookup picks the
		// rarity, e.g. with a user and head.level 2, rareLv becomes 1; otherwise, including when
		// user is null, it stays 2.
		if(isHuman == false) {
			int rareLv = 2;
			string costumeId = string.Empty;

			if(user != null) {
				if(head.level == 2) {
					rareLv = 1;
				}
			}

			costumeId = CMonoSingleton<CPlayerSetting>.Instance.FindCostumeId(CostumeType.HEAD_ITEM, code, rareLv);
			head = CPlayerSetting.FindCostume(costumeId);
			
			// Reset so the head's rarity choice does not carry over to the body lookup.
			rareLv = 2;
			if(user != null) {
				if(body.level == 2) {
					rareLv = 1;
				}
			}

			costumeId = CMonoSingleton<CPlayerSetting>.Instance.FindCostumeId(CostumeType.BODY_ITEM, code, rareLv);
			body = CPlayerSetting.FindCostume(costumeId);

		}

		_smr = GetComponentInChildren<SkinnedMeshRenderer>();

		// Without a SkinnedMeshRenderer nothing is dressed and _anim is left unassigned.
		if(_smr == null) {
			return;
		}
		
		// The body costume is a texture on the mesh itself, loaded from Resources under
		// Texture/Body/; a missing file yields a null texture.
		_smr.material.mainTexture = Resources.Load("Texture/Body/" + body.file) as Texture;

		
		CBody cBody = GetComponent<CBody>();
        // The object and renderer are handed to CBody before any AddPart call in this method.
        cBody.SetBodyPart(this.gameObject, this._smr);        
        // The head is the only part given the character code as its name; the other parts pass an
        // empty string.
        cBody.AddPart(cBody.Head, PlayerPart.HEAD_PART, code, head.file);		

		if(glove != null) {
			cBody.AddPart(cBody.LeftHand, PlayerPart.LEFT_HAND_PART, string.Empty, glove.file);
	        cBody.AddPart(cBody.RightHand, PlayerPart.RIGHT_HAND_PART, string.Empty, glove.file);			
		}

        cBody.AddPart(cBody.LeftShoe, PlayerPart.LEFT_SHOE_PART, string.Empty, foot.file);
        cBody.AddPart(cBody.RightShoe, PlayerPart.RIGHT_SHOE_PART, string.Empty, foot.file);			

		_anim = GetComponent<Animator>();
	}

	/// <summary>
	/// Returns false when there is no CBody, otherwise whatever CBody.ChangePart reports.
	/// BODY_PART, and any value not listed, leaves part null.
	/// </summary>
	public bool ChangePart(PlayerPart partType, string partName, string texture) {
		CBody body = GetComponent<CBody>();

		if(body == null) {
			return false;
		}

		bool changed = false;

		Transform part = null;

		switch(partType) {
			case PlayerPart.BODY_PART:          break; //기본 추가
            case PlayerPart.HEAD_PART:          part = body.Head;               break;
            case PlayerPart.LEFT_HAND_PART:     part = body.LeftHand;           break;
            case PlayerPart.RIGHT_HAND_PART:    part = body.RightHand;          break;
            case PlayerPart.LEFT_SHOE_PART:     part = body.LeftShoe;           break;
            case PlayerPart.RIGHT_SHOE_PART:    part = body.RightShoe;          break;			
		}

		changed = body.ChangePart(part, partType, partName, texture);
		return changed;
	}

	/// <summary>
	/// Returns true for the four handled types even if the ChangePart calls fail, and false for any
	/// other type. Gloves and shoes are applied to both sides.
	/// </summary>
	public bool EquipCostume(CCostume costume) {

		switch(costume.type) {
			case CostumeType.HEAD_ITEM:
				ChangePart(PlayerPart.HEAD_PART, string.Empty, costume.file);
				break;

			case CostumeType.BODY_ITEM:
				ChangePart(PlayerPart.BODY_PART, string.Empty, costume.file);
				break;

			case CostumeType.GLOVE_ITEM:
				ChangePart(PlayerPart.LEFT_HAND_PART, string.Empty, costume.file);
				ChangePart(PlayerPart.RIGHT_HAND_PART, string.Empty, costume.file);
				break;

			case CostumeType.FOOT_ITEM:
				ChangePart(PlayerPart.LEFT_SHOE_PART, string.Empty, costume.file);
				ChangePart(PlayerPart.RIGHT_SHOE_PART, string.Empty, costume.file);
				break;
			
			default:
				return false;
		}

		return true;
	}
}
