// Stand-in for the EnhancedScroller library (EnhancedUI): one cell view per data index, only the current one shown.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        int GetNumberOfCells(EnhancedScroller scroller);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public int cellIndex;
        public int dataIndex;
    }

    public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);

    public class EnhancedScroller : MonoBehaviour
    {
        [SerializeField] public Transform container;
        public ScrollerSnappedDelegate scrollerSnapped;

        private IEnhancedScrollerDelegate scrollerDelegate;
        private bool reloadPending;
        private readonly List<EnhancedScrollerCellView> cells = new List<EnhancedScrollerCellView>();

        public int CurrentIndex { get; private set; }

        public IEnhancedScrollerDelegate Delegate
        {
            get { return scrollerDelegate; }
            set { scrollerDelegate = value; reloadPending = true; }
        }

        private void Update()
        {
            if (reloadPending) ReloadData();
        }

        public void ReloadData()
        {
            reloadPending = false;
            if (scrollerDelegate == null) return;
            foreach (EnhancedScrollerCellView old in cells)
                if (old) Destroy(old.gameObject);
            cells.Clear();
            int count = scrollerDelegate.GetNumberOfCells(this);
            Transform parent = container ? container : transform;
            for (int i = 0; i < count; i++)
            {
                // Views are made for every index at once and sizes are never asked for, while the
                // real scroller builds only the cells in view, sized by the delegate.
                EnhancedScrollerCellView cell = scrollerDelegate.GetCellView(this, i, i);
                cell.cellIndex = i;
                cell.dataIndex = i;
                cell.transform.SetParent(parent, false);
                cells.Add(cell);
            }
            CurrentIndex = Mathf.Clamp(CurrentIndex, 0, Mathf.Max(0, count - 1));
            ShowCurrent();
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView prefab)
        {
            // Always a new copy; the real scroller reuses a recycled view of the prefab when one
            // is free.
            return UnityEngine.Object.Instantiate(prefab);
        }

        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0)
        {
            if (cells.Count == 0) return;
            CurrentIndex = Mathf.Clamp(dataIndex, 0, cells.Count - 1);
            ShowCurrent();
            scrollerSnapped?.Invoke(this, CurrentIndex, CurrentIndex, cells[CurrentIndex]);
        }

        private void ShowCurrent()
        {
            for (int i = 0; i < cells.Count; i++)
                if (cells[i]) cells[i].gameObject.SetActive(i == CurrentIndex);
        }
    }
}
