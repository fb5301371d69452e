/*
 * Holds the selected colour text and announces changes through an event and PropertyChanged.
 */
using System;
using Common;

namespace ZenreVex.Common
{
    // A colour chosen by name or "#AARRGGBB" code.
    public class ColorPickerViewModel : ObservableObject
    {
        private string _selectedColor;

        public ColorPickerViewModel(string color)
        {
            _selectedColor = color;
        }

        public event Action<string> SelectedColorChanged = delegate { };

        public string SelectedColor
        {
            get => _selectedColor;
            set
            {
                // Ordinal comparison: an equal string raises nothing, but "red" after "Red" counts
                // as a change.
                if (_selectedColor == value)
                    return;
                _selectedColor = value;
                // The event fires before PropertyChanged; the empty default handler makes a null
                // check unneeded.
                SelectedColorChanged(value);
                RaisePropertyChanged(nameof(SelectedColor));
            }
        }
    }
}
