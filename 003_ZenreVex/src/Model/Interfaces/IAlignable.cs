using System.Windows;

namespace ZenreVex.Model.Interfaces
{
    public interface IAlignable
    {
        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }
    }
}
