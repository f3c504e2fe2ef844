/*
 * Hides the cursor when enabled, then loads the Menu scene after three seconds.
 */
using UnityEngine;



public class SplashScreenController : MonoBehaviour

{

    private void OnEnable()

    {

        Cursor.visible = false;

        StartCoroutine(LoadDelay());

    }



    private System.Collections.IEnumerator LoadDelay()

    {

        yield return new WaitForSeconds(3f);



        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");

    }

}
