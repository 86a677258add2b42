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

        public RectTransform NoteListRectTransform => (RectTransform) transform;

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
