// Stand-in for TextMeshPro's TMP_InputField (plug-in absent): holds its text within the character limit and fires its events like the real field.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Setting text fires onValueChanged when it changes. Being selected fires onSelect; losing the
    /// selection ends the edit: onEndEdit, then onDeselect. The EventSystem stand-in's TypeText drives
    /// all three, as a player clicking in, typing and clicking away would.
    /// </summary>
    public class TMP_InputField : Selectable, ISelectHandler, IDeselectHandler
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";
        private int m_CharacterLimit;
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private SelectionEvent m_OnSelect = new SelectionEvent();
        private SelectionEvent m_OnDeselect = new SelectionEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string limited = value ?? "";
                if (m_CharacterLimit > 0 && limited.Length > m_CharacterLimit)
                {
                    limited = limited.Substring(0, m_CharacterLimit);
                }
                if (limited == m_Text)
                {
                    return;
                }
                m_Text = limited;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>Most characters the text may hold; 0 means no limit.</summary>
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public SelectionEvent onSelect
        {
            get { return m_OnSelect; }
            set { m_OnSelect = value; }
        }

        public SelectionEvent onDeselect
        {
            get { return m_OnDeselect; }
            set { m_OnDeselect = value; }
        }

        public void OnSelect(BaseEventData eventData)
        {
            m_OnSelect.Invoke(m_Text);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            m_OnEndEdit.Invoke(m_Text);
            m_OnDeselect.Invoke(m_Text);
        }
    }
}
