/*
 * Shows both rounds' times and scores from GameManager, which needs both entries filled before
 * this scene starts.
 */
using TMPro;
using UnityEngine;

public class ResultsScreen : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI timeP1;
    [SerializeField]
    private TextMeshProUGUI timeP2;
    [SerializeField]
    private TextMeshProUGUI scoreP1;
    [SerializeField]
    private TextMeshProUGUI scoreP2;

    private void Start()
    {
        PlayerScore[] scores = GameManager.Instance.GetScores;

        // Zero-padded to four digits, so 42 shows as 0042; scores pad to six.
        timeP1.text = "Time:" + scores[0].maxTime.ToString("0000");
        timeP2.text = "Time:" + scores[1].maxTime.ToString("0000");

        scoreP1.text = "Score:" + scores[0].maxScore.ToString("000000");
        scoreP2.text = "Score:" + scores[1].maxScore.ToString("000000");
    }

    public void ClearScores()
    {
        GameManager.Instance.Clear();
    }
}
