/*
 * Pools NoteList views for BasePool. Parenting goes through the item's NoteListRectTransform
 * rather than its transform, while activation uses the GameObject and returned lists are reset by
 * Clear.
 */
using MainApplication.Views.Dialogs.Note;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public class NoteListPool : BasePool<NoteList>
    {
        public NoteListPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab,
                                                                                                   parent,
                                                                                                   defaultCount)
        {
        }

        public override void SetParrent(NoteList item)
        {
            item.NoteListRectTransform.SetParent(PoolRectTransform, false);
        }

        protected override void SetActive(NoteList item, bool active)
        {
            item.gameObject.SetActive(active);
        }

        protected override void SetClear(NoteList item)
        {
            item.Clear();
        }
    }
}
