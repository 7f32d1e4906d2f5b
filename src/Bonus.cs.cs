/*
 * When picked up, runs a timed bonus over every enemy in GameManager's list. The visible bonus
 * shows each enemy's first child for Time seconds. The stun bonus clears the veins overlay and
 * deactivates all enemies for the same span.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Bonus : MonoBehaviour
{
    public Type BonusType;//EnemyStunned  EnemyVisible

    public enum Type { EnemyStunned, EnemyVisible };

    public GameManager gameManager;

    public float Time;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    public void BonusPickUp()
    {
        // Any type other than EnemyVisible falls through to the stun bonus.
        if (BonusType == Type.EnemyVisible)
        {
            StartCoroutine("EnemyVisibleBonus");
        }
        else
        {
            StartCoroutine("EnemyStunnedBonus");
        }
    }

    IEnumerator EnemyVisibleBonus()
    {
        Debug.Log("Start"); 
        for (int i = 0; i < gameManager.enemyArray.Length; i++)
        {
            gameManager.enemyArray[i].transform.GetChild(0).gameObject.SetActive(true);
            // Yielding inside the loop spreads the changes over frames, one enemy per frame.
            yield return null;
        }

        yield return new WaitForSeconds(Time);
        Debug.Log("Enemies Not visible");
        for (int i = 0; i < gameManager.enemyArray.Length; i++)
        {
            gameManager.enemyArray[i].transform.GetChild(0).gameObject.SetActive(false);
        }
        // Only the visibility bonus destroys its own object when it ends.
        Destroy(this.gameObject);
    }
    IEnumerator EnemyStunnedBonus()
    {
        Debug.Log("Start");
        // Only alpha is zeroed, keeping the overlay's colour for when CharacterScript tints it
        // again.
        gameManager.veinsImage.color = new Color(gameManager.veinsImage.color.r, gameManager.veinsImage.color.g, gameManager.veinsImage.color.b, 0);
        for (int i = 0; i < gameManager.enemyArray.Length; i++)
        {
            gameManager.enemyArray[i].Activated(false);
            yield return null;
        }

        yield return new WaitForSeconds(Time);
        Debug.Log("Enemies not stunned");
        for (int i = 0; i < gameManager.enemyArray.Length; i++)
        {
            // Activated(true) adds Enemy's own one-second delay before the chase resumes.
            gameManager.enemyArray[i].Activated(true);
        }
    }
}
