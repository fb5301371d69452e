/*
 * Holds a color string as SelectedColor, which SetModel and GetModel read and write, and reports
 * changes through SelectedColorChanged and a property notification.
 */
using System;
using Common;

namespace ZenreVex.Common
{
    public class ColorDialogViewModel : ViewModelBase<string>
    {
        /// <summary>
        /// Starts with an empty handler, so the setter can invoke it without a null check.
        /// </summary>
        public event EventHandler<SingleValueEventArgs<string>> SelectedColorChanged = delegate { };

        #region Constructors
        public ColorDialogViewModel(string model)
            : base(model, true, null)
        {
            SelectedColorChanged += delegate { };
        }
        #endregion Constructors

        #region Overridden Methods
        public override void SetModel(string model)
        {
            SelectedColor = model;
        }

        /// <summary>
        /// Ignores its argument and returns the current selection.
        /// </summary>
        public override string GetModel(string model)
        {
            return SelectedColor;
        }
        #endregion Overridden Methods

        #region Properties
        public string SelectedColor
        {
            get { return selectedColor; }
            set
            {
                var isValueChanged = selectedColor != value;
                selectedColor = value;

                // Raised only when the string differs by ordinal comparison, so null to empty
                // counts as a change; the notification below fires on every assignment.
                if (isValueChanged)
                    SelectedColorChanged(this, new SingleValueEventArgs<string>(value));

                RaisePropertyChanged("SelectedColor");
            }
        }
        #endregion Properties

        #region Fields
        string selectedColor;
        #endregion Fields
    }
}
