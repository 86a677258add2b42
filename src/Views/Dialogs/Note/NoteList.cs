using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

namespace MainApplication.Views.Dialogs.Note
{
    /// <summary>
    /// A pooled row of the notebook: one extra word.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class NoteList : MonoBehaviour
    {
        [Required] public TextMeshProUGUI Text;

        private RectTransform _noteListRectTransform;

        public RectTransform NoteListRectTransform =>
            _noteListRectTransform ?? (_noteListRectTransform = GetComponent<RectTransform>());

        public void Set(string word)
        {
            Text.text = word;
        }

        public void Clear()
        {
            Text.text = string.Empty;
        }
    }
}
