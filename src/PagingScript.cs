/*
 * Snaps a horizontal ScrollRect to whole pages, one page per child of its content. While any touch
 * is down it leaves the scroll alone. Once touches end, it eases the position toward a target page
 * on each frame until it is within 0.01, then sets it exactly. The target is normally the nearest
 * page, but after AnimateToIndex it is the requested page until the move finishes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class PagingScript : MonoBehaviour
{
    public int index = 0;
    public bool toMove = false;

    private ScrollRect _scrollView;
    /// <summary>
    /// True while at least one touch is on screen; it blocks the easing step.
    /// </summary>
    private bool _draging = false;
    /// <summary>
    /// Set by AnimateToIndex so the nearest-page rounding cannot overwrite the requested index;
    /// cleared once the snap completes.
    /// </summary>
    private bool _onSetFunctionally = false;

    void Start()
    {
        _scrollView = this.gameObject.GetComponent<ScrollRect>();
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            _draging = true;
        }
        else
        {
            _draging = false;
            // While untouched, a scroll position off its page moves to the nearest page, unless
            // AnimateToIndex picked the target.
            if (Mathf.Abs(_scrollView.horizontalNormalizedPosition - normalizedPosition(index)) >= 0.01f)
            {
                if (!_onSetFunctionally) {
                    index = this.indexFromNormalizedPosition(this._scrollView.horizontalNormalizedPosition);
                }
                toMove = true;
            }
        }

        if (toMove && !_draging)
        {
            float nor = normalizedPosition(index);
            // Each frame covers 20% of the remaining gap, so motion slows as it nears the page.
            _scrollView.horizontalNormalizedPosition = Mathf.Lerp(_scrollView.horizontalNormalizedPosition, nor, 0.2f);
            if (Mathf.Abs(nor - _scrollView.horizontalNormalizedPosition) < 0.01f)
            {
                _scrollView.horizontalNormalizedPosition = nor;
                toMove = false;
                _onSetFunctionally = false;
            }
        }
    }

    public void AnimateToIndex(int i)
    {
        index = i;
        _onSetFunctionally = true;
        toMove = true;
    }

    private float normalizedPosition(int pageIndex)
    {
        // Page i maps to i/(n-1) of the scroll range. With 5 children, page 2 maps to 0.5.
        return (float)pageIndex / (float)(_scrollView.content.childCount - 1);
    }

    private int indexFromNormalizedPosition(float x)
    {
        float position = x * (float)(_scrollView.content.childCount - 1);
        // Inverse of normalizedPosition, rounded to the nearest page. With 5 children, 0.6 gives
        // 2.4, which rounds to page 2.
        return Mathf.RoundToInt(position);
    }
}
