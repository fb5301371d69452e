/*
 * A ProgressBar subclass with no members of its own; all behaviour is ProgressBar's.
 */
using System.Windows;
using System.Windows.Controls;


namespace ObteTia.Controls
{
    public class MaterialProgressRing : ProgressBar
    {

    }
}
