// Stand-in for the UI Extensions' HorizontalScrollSnap: the pages are its content's children, one
// page width (its own width) apart; it opens on StartingScreen and GoToScreen scrolls the content
// to one of its pages over the frames, raising its events as a swipe would.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public RectTransform content;
        public int StartingScreen;
        public float PageStep = 1f;
        public float transitionSpeed = 7.5f;
        public int _currentPage;

        public UnityEvent OnSelectionChangeStartEvent = new UnityEvent();
        public UnityEvent<int> OnSelectionPageChangedEvent = new UnityEvent<int>();
        public UnityEvent<int> OnSelectionChangeEndEvent = new UnityEvent<int>();

        int targetPage = -1;

        float PageWidth => GetComponent<RectTransform>().sizeDelta.x;

        void Start()
        {
            _currentPage = StartingScreen;
            content.offsetMin = new Vector2(-StartingScreen * PageWidth, content.offsetMin.y);
            if (targetPage == _currentPage)
                targetPage = -1;
        }

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= content.childCount || screenIndex == targetPage || (started && targetPage < 0 && screenIndex == _currentPage && content.offsetMin.x == -screenIndex * PageWidth))
                return;
            if (targetPage < 0)
                OnSelectionChangeStartEvent.Invoke();
            targetPage = screenIndex;
        }

        void Update()
        {
            if (targetPage < 0) return;
            float target = -targetPage * PageWidth;
            float x = Mathf.Lerp(content.offsetMin.x, target, transitionSpeed * Time.deltaTime);
            if (Mathf.Abs(x - target) < 1f)
                x = target;
            content.offsetMin = new Vector2(x, content.offsetMin.y);
            if (x != target) return;
            int page = targetPage;
            targetPage = -1;
            _currentPage = page;
            OnSelectionPageChangedEvent.Invoke(page);
            OnSelectionChangeEndEvent.Invoke(page);
        }
    }
}
