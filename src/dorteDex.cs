using UnityEngine.Events;
using UnityEngine.UI;

namespace dorteDex
{
    public static class UIExtensions
    {
        /// <summary>
        /// Runs the action for this button; the screens call it from the button's click.
        /// </summary>
        public static void Click(this Button btn, UnityAction action)
        {
            action.Invoke();
        }

        /// <summary>
        /// Shows the number on the text, as the result panel's figures.
        /// </summary>
        public static void ShowResult(this Text txt, int value)
        {
            txt.text = value.ToString();
        }
    }
}
