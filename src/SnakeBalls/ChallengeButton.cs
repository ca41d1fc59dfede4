/*
 * A click opens the challenge pop-up for this button's sibling index and springs the scale back to
 * 1 with an OutBack ease. A press shrinks it to 0.95 and sends this object's ChallengeBlock value
 * as an analytics event.
 */
using SnakeBalls;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/ChallengeButton")]
    public class ChallengeButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            ChallengePopUpManager.Instance.popUp.Open(this.transform.GetSiblingIndex());
            transform.DOScale(1.0f, 0.2f).SetEase(Ease.OutBack);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            transform.DOScale(0.95f, 0.1f);

            TJSDKBase.Instance.AnalyzeEvent(GetComponent<ChallengeBlock>().Value.ToString());

        }
    }
}
