// Stand-in for the sharing plug-in that posts the score (not its code): there is no network here;
// it keeps the score across scene loads and prints the post it would make.
using UnityEngine;

public class FacebookMediator : MonoBehaviour
{
	static int score;

	public void SetScore(int newScore) { score = newScore; }

	public void ShareScore() { Debug.Log("Share: I dug all the way to hell with $" + score + "!"); }
}
