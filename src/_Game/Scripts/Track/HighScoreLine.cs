/*
 * Fires the animator's NewBest trigger when an object tagged Car enters its 2D trigger.
 */
using UnityEngine;

public class HighScoreLine : MonoBehaviour
{
	[SerializeField] private Animator highscoreAnimator;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Car"))
		{
			StartAnimation();
		}
	}

	void StartAnimation()
	{
		highscoreAnimator.SetTrigger("NewBest");
	}
}
