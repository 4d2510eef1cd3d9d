/*
 * Loads the named scene after destroying the persistent GameManager, discarding stored scores and
 * round state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    public void ChangeLevel(string str)
    {
        if (GameManager.Instance != null)
        {
            Destroy(GameManager.Instance.gameObject);
        }
        SceneManager.LoadScene(str);
    }
}
