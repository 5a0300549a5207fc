/*
 * Shows the result text written into the static field before this scene was loaded, then returns
 * to scene index 0 after 15 seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResultScreen : MonoBehaviour
{
    public static string text;
    float counter = 0;
    [SerializeField] public TextMeshProUGUI textv;
    public void Start() {
        textv.text = text;
    
    }


    public void Update()
    {
        counter += Time.deltaTime;
        if (counter > 15) SceneManager.LoadScene(0);
    }
}
