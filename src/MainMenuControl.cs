/*
 * Draws a start-screen overlay with Unity's immediate-mode GUI: a title, numbered instructions and
 * a controls hint, each drawn twice as a shadow pass offset down-right and a colour pass offset
 * up-left. Update lowers menuStrength from 1 toward 0 over fadeOutTime seconds once
 * GameManager.dugFirstTile is set. OnGUI eases that value and uses it as the alpha for the text
 * and for the Logo object's GUITexture, which Awake finds by name.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class MainMenuControl : MonoBehaviour
{
		public string gameTitle;
		public float fadeOutTime;
		public float titleSize;
		public float instructionsSize;
		public Color instructionsColor;
		public Color instructionsShadowColor;
		public Color titleColor;
		public Color titleShadowColor;
		public GUIStyle titleStyle;
		public GUIStyle instructionsStyle;
		public GameObject titleImg;
		public Color color;
		/// <summary>
		/// Visibility from 1 (shown) down to 0; once it is 0 or below, OnGUI draws nothing and the
		/// logo keeps its last alpha.
		/// </summary>
		private float menuStrength;


		public MainMenuControl ()
		{
				menuStrength = 1.0f;
		}

		public virtual void Start ()
		{
		}

		public virtual void Awake ()
		{
				titleImg = GameObject.Find ("Logo");
		}

		public virtual void Update ()
		{
				if (GameManager.dugFirstTile) {
						if (menuStrength > 0) {
								// With fadeOutTime 2 this drops by 0.5 per second. The last step
								// can overshoot below zero, which OnGUI treats as hidden.
								menuStrength -= Time.deltaTime / fadeOutTime;
						}
				}
		}

		public virtual void OnGUI ()
		{
				float calculatedTitleFade = 0.0f;
				// Sizes and offsets scale against a 480-pixel-wide reference, so a 960-wide screen
				// gives scale 2.
				float scale = Screen.width / 480.0f;
				Vector2 titlePos = new Vector2 (Screen.width * 0.5f, Screen.height * 0.12f);
				if (menuStrength > 0) {
						// Next this is reshaped by the smoothstep 3x²−2x³, so the fade starts and
						// ends gently: 0.8 becomes 0.896 and 0.5 stays 0.5.
						calculatedTitleFade = menuStrength;
						//put over time if you don't want linear fade

						calculatedTitleFade = (3 * calculatedTitleFade * calculatedTitleFade - 2 * calculatedTitleFade * calculatedTitleFade * calculatedTitleFade);

						// GUI.color's alpha tints every GUI.Box drawn after it.
						color = GUI.color;
						color.a = calculatedTitleFade;
						GUI.color = color;
		
						//Shadow for title
						titleStyle.fontSize = (int)(titleSize * 0.9f * scale);
						titleStyle.normal.textColor = titleShadowColor;
						// The 2×2 rect only anchors the text at titlePos. Where the glyphs appear
						// depends on titleStyle's alignment.
						GUI.Box (new Rect (titlePos.x + 1 * scale, titlePos.y + 1 * scale, 2 * scale, 2 * scale), gameTitle, titleStyle);
						//Color for title
						titleStyle.fontSize = (int)(titleSize * 0.9f * scale);
						titleStyle.normal.textColor = titleColor;
						GUI.Box (new Rect (titlePos.x - 1 * scale, titlePos.y - 1 * scale, 2 * scale, 2 * scale), gameTitle, titleStyle);
		



						//Instructions

						var instructions = "1) Dig 666 meters\n" +
                "2) Use water against enemies\n" +
                "3) Gather $50 for admission";


						titlePos = new Vector2 (Screen.width * 0.5f, Screen.height * 0.5f);
						//Shadow for instructions
						instructionsStyle.fontSize = (int)(instructionsSize * 0.9f * scale);
						instructionsStyle.normal.textColor = instructionsShadowColor;
						GUI.Box (new Rect (titlePos.x + 1 * scale, titlePos.y + 1 * scale, 2 * scale, 2 * scale), instructions, instructionsStyle);
						//Color for instructions
						instructionsStyle.fontSize = (int)(instructionsSize * 0.9f * scale);
						instructionsStyle.normal.textColor = instructionsColor;
						GUI.Box (new Rect (titlePos.x - 1 * scale, titlePos.y - 1 * scale, 2 * scale, 2 * scale), instructions, instructionsStyle);
		
		
						var dpadMoveKeys = "(\n" + " \n" + " \n" + "Arrow Keys + Spacebar)";
		
		
						titlePos = new Vector2 (Screen.width * 0.5f, Screen.height * 0.5f);
						//Shadow for controls
						instructionsStyle.fontSize = (int)(instructionsSize * 1.0f * scale);
						instructionsStyle.normal.textColor = instructionsShadowColor;
						GUI.Box (new Rect (titlePos.x + 1 * scale, titlePos.y + 1 * scale, 2 * scale, 2 * scale), dpadMoveKeys, instructionsStyle);
						//Color for controls
						instructionsStyle.fontSize = (int)(instructionsSize * 1.0f * scale);
						instructionsStyle.normal.textColor = instructionsColor;
						GUI.Box (new Rect (titlePos.x - 1 * scale, titlePos.y - 1 * scale, 2 * scale, 2 * scale), dpadMoveKeys, instructionsStyle);

						// Alpha is reset to 1 so GUI drawn later in the frame is not faded.
						color = GUI.color;
						color.a = 1.0f;
						GUI.color = color;
						// The logo fades with the same eased alpha as the text.
						Color tempColor = titleImg.GetComponent<GUITexture>().color;
						tempColor.a = calculatedTitleFade;

						titleImg.GetComponent<GUITexture>().color = tempColor;
				}
		}
}
