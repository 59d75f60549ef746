/*
 * Menu button that starts its level and skins itself with checkpoint art or normal level art.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

    public MainMenuManager manager;
    public int lvlNum;
    public bool checkpoint;
	public Button btn;
	public Text btnText;
	public void StartLevel(){
		Debug.Log("Start:"+lvlNum);
		manager.StartGame(lvlNum);
	}

	public void SetupSprite(){
		// Only the pressed and disabled sprites are set; the other states keep SpriteState
		// defaults, and the normal look comes from the image sprite.
		SpriteState state = new SpriteState();
		
		if(checkpoint){
			state.pressedSprite = Resources.Load<Sprite>("Sprites/UI/checkbtn_pressed");
			state.disabledSprite = Resources.Load<Sprite>("Sprites/UI/checkbtn_disabled");
			btn.image.sprite = Resources.Load<Sprite>("Sprites/UI/checkbtn_normal");
		}else{
			state.pressedSprite = Resources.Load<Sprite>("Sprites/UI/levelbtn_pressed");
			state.disabledSprite = Resources.Load<Sprite>("Sprites/UI/levelbtn_disabled");
			btn.image.sprite = Resources.Load<Sprite>("Sprites/UI/levelbtn_normal");
		}

		btn.spriteState = state;
	}
}
