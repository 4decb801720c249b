/*
 * Links a Scrollbar to a ScrollRectImproved along one direction. Every frame it sets the
 * scrollbar's size from the scroll rect. While the pointer is up, the scrollbar value follows the
 * scroll rect's normalized position. While the pointer is held down on the scrollbar, the scroll
 * rect follows the scrollbar instead.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[RequireComponent(typeof(Scrollbar))]
	public class SmoothScrollbar : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler {
		public enum Direction {
			Horizontal,
			Vertical
		}

		public ScrollRectImproved scrollRect;
		public Direction direction;

		private Scrollbar _scrollbar;
		private bool _updateValue = true;

		public void OnPointerDown (PointerEventData eventData) {
			this._updateValue = false;
		}

		public void OnPointerUp (PointerEventData eventData) {
			this._updateValue = true;
		}

		void Start() {
			this._scrollbar = GetComponent<Scrollbar> ();
		}

		void Update() {
			// The scrollbar is cached in Start, so any earlier frame is skipped.
			if (this._scrollbar != null) {
				switch (this.direction) {
				case Direction.Horizontal:
					_scrollbar.size = scrollRect.GetHorizontalScrollbarSize ();

					if (_updateValue) {
						_scrollbar.value = scrollRect.horizontalNormalizedPosition;
					} else {
						scrollRect.horizontalNormalizedPosition = _scrollbar.value;
					}

					break;
				case Direction.Vertical:
					_scrollbar.size = scrollRect.GetVerticalScrollbarSize ();

					if (_updateValue) {
						_scrollbar.value = scrollRect.verticalNormalizedPosition;
					} else {
						scrollRect.verticalNormalizedPosition = _scrollbar.value;
					}

					break;
				}
			}
		}
	}
}
