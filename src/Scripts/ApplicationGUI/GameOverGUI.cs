/*
 * Shows the game-over image centred on screen and loads the "title" scene as soon as the left or
 * right mouse button is released.
 */
using UnityEngine;

public class GameOverGUI : ApplicationGUI {

    public Texture2D gameover;

    float timer;

	protected override void TemplateUpdate () {
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) {
            Application.LoadLevel("title");
        }
	}

    protected override void TemplateOnGUI() {
        Rect innerRect = new Rect((Screen.width - gameover.width) / 2, (Screen.height - gameover.height) / 2, gameover.width, gameover.height);
        GUI.Label(innerRect, gameover);
    }
}
