using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day's card of the daily reward: day, prize, coins picture, background and collected mark.
/// </summary>
public class RewardUIObject : MonoBehaviour
{
    public TextMeshProUGUI dayText;
    public TextMeshProUGUI prizeText;
    public Image coinsImage;
    public Image bgImage;
    public GameObject collectedMark;

    public void SetReward(bool collected, int prize, int day)
    {
        dayText.text = TextManager.dayText + " " + day;
        prizeText.text = prize.ToString();
        collectedMark.SetActive(collected);
    }

    public void SetCoinsSprite(Sprite sprite)
    {
        coinsImage.sprite = sprite;
    }

    public void SetBgImg(Sprite sprite)
    {
        bgImage.sprite = sprite;
    }

    /// <summary>
    /// The collected mark grows in from nothing.
    /// </summary>
    public void PlayCollectAnimation()
    {
        collectedMark.transform.localScale = Vector3.zero;
        collectedMark.SetActive(true);
        LeanTween.scale(collectedMark, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutBack);
    }
}
