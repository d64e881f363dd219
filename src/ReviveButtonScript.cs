/*
 * Runs a countdown each time the continue button is shown: the label starts at 5, each of six
 * one-second pulses lowers it by one down to 0, then the button shrinks and deactivates itself.
 */
using DG.Tweening;
using UnityEngine;

public class ReviveButtonScript : MonoBehaviour
{
    public GameObject text;

    void OnEnable()
    {
        int time = 5;
        text.GetComponent<TMPro.TextMeshProUGUI>().SetText(time.ToString());

        transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        Sequence s = DOTween.Sequence();
		s.Append(transform.DOScale(1.3f, 0.5f).SetEase(Ease.InOutSine));
		s.Append(transform.DOScale(1.5f, 0.5f).SetEase(Ease.InOutSine));
		s.AppendCallback(() => {
            if(time > 0)
            {
                time--;
            }
            text.GetComponent<TMPro.TextMeshProUGUI>().SetText(time.ToString());
        });
		s.SetLoops(6); 

        Sequence seq = DOTween.Sequence();
		seq.Append(s);
		seq.Append(transform.DOScale(0f, 0.5f));
		seq.AppendCallback(() => {
			this.gameObject.SetActive(false);
		});

        seq.Play();
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
        // Clears all DOTween tweens, not only this button's sequences.
        DOTween.Clear(false);
    }
}
