/*
 * Shows the health of the enemy assigned to enemyHealth as a bar whose x scale is its normalized
 * health. The holder stays visible while that enemy lives, and is hidden after a two-second
 * countdown once the enemy dies or is unassigned.
 */
using UnityEngine;

public class EnemyHealthBar : SingletonBehaviour<EnemyHealthBar>
{
    public Health enemyHealth;

    public Transform barFill;

    public GameObject barHolder;

     float disappearDelay = 2;

    protected override void Awake()
    {
        base.Awake();
        // Starts hidden when no enemy is assigned yet.
        if(enemyHealth == null)
        {
            barHolder.SetActive(false);
        }
       
    }

    private void Update()
    {

        if(enemyHealth != null && enemyHealth.IsAlive)
        {
            barHolder.SetActive(true);
            // While an enemy lives the two-second countdown stays full, also for a new enemy.
            disappearDelay = 2;
        }
        else if (enemyHealth == null || enemyHealth.IsAlive == false)
        {
            // The countdown runs only while the bar is visible, so a hidden bar stays hidden
            // without touching the delay.
            if (barHolder.activeSelf == true)
            {
                if(disappearDelay > 0)
                {
                    disappearDelay -= Time.deltaTime;
                }
                else
                {
                    barHolder.SetActive(false);
                }
            }
            
        }


        if (enemyHealth != null)
        {
            
            // Keeps updating after death, so during the countdown the bar shows the dead enemy's
            // last health.
            barFill.transform.localScale = barFill.transform.localScale.WithX(enemyHealth.NormalizedHealth);
        }   
    }
}
