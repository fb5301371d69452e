using System.Windows;

namespace ZenreVex.Entities;

/// <summary>
/// Represents the area and scales for a HUD table.
/// </summary>
public class HudTableArea
{
    /// <summary>
    /// The prescaled gap between the hud area and HUD in X direction.
    /// </summary>
    public double PrescaledGapX;
    /// <summary>
    /// The prescaled gap between the hud area and HUD in Y direction.
    /// </summary>
    public double PrescaledGapY;
    /// <summary>
    /// The prescaled area of the hud.
    /// </summary>
    public Rect PrescaledArea;
    /// <summary>
    /// The X direction hud table area scale.
    /// </summary>
    public double ScaleX;
    /// <summary>
    /// The Y direction hud table area scale.
    /// </summary>
    public double ScaleY;

    /// <summary>
    /// The scaled gap X.
    /// </summary>
    public double ScaledGapX
    {
        get
        {
            // The gap grows with the scale. A 10 gap at ScaleX 1.5 becomes 15.
            return this.PrescaledGapX * this.ScaleX;
        }
    }

    /// <summary>
    /// The scaled gap Y.
    /// </summary>
    public double ScaledGapY
    {
        get
        {
            return this.PrescaledGapY * this.ScaleY;
        }
    }

    /// <summary>
    /// The prescaled client area size.
    /// </summary>
    public Size PrescaledClientAreaSize
    {
        get
        {
            return new Size(this.PrescaledClientArea.Width, this.PrescaledClientArea.Height);
        }
    }

    /// <summary>
    /// The prescaled area size.
    /// </summary>
    public Size PrescaledtAreaSize
    {
        get
        {
            return new Size(this.PrescaledArea.Width, this.PrescaledArea.Height);
        }
    }

    /// <summary>
    /// Gets the client area of the table.
    /// </summary>
    /// <returns>The client area size.</returns>
    public Size ScaledClientArea
    {
        get
        {
            // The scaled gap is removed from both sides of the scaled area. With width 200 and a
            // scaled gap of 15 the result is 170. A gap larger than half the area gives a negative
            // size, which Size rejects with an exception.
            return new Size(this.Area.Width - (2 * this.ScaledGapX), this.Area.Height - (2 * this.ScaledGapY));
        }
    }

    /// <summary>
    /// Gets the prescaled client area of the table.
    /// </summary>
    /// <returns>The prescaled client area size.</returns>
    public Rect PrescaledClientArea
    {
        get
        {
            // The prescaled area is inset by the unscaled gap on every side. A gap larger than
            // half the width or height makes Rect throw.
            return new Rect(
                this.PrescaledArea.Left + this.PrescaledGapX,
                this.PrescaledArea.Top + this.PrescaledGapY,
                this.PrescaledArea.Width - (2 * this.PrescaledGapX),
                this.PrescaledArea.Height - (2 * this.PrescaledGapY));
        }
    }

    /// <summary>
    /// Gets the area of the HUD table, adjusted for scale transformations.
    /// </summary>
    /// <returns>The adjusted area rectangle of the HUD table.</returns>
    public Rect Area
    {
        get
        {
            // The area is scaled around its centre. Width 100 at ScaleX 1.2 becomes 120, and Left
            // moves by (1-1.2)*100/2 = -10, so the centre stays put.
            return new Rect(
                this.PrescaledArea.Left + ((1 - this.ScaleX) * this.PrescaledArea.Width / 2),
                this.PrescaledArea.Top + ((1 - this.ScaleY) * this.PrescaledArea.Height / 2),
                this.PrescaledArea.Width * this.ScaleX,
                this.PrescaledArea.Height * this.ScaleY);
        }
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString()
    {
        return $" PrescaledArea = {this.PrescaledArea};ScaledArea={this.Area};";
    }
}
