/*
 * Keeps a three-by-three grid of boolean flags, one for each top, center or bottom and left,
 * center or right combination, and turns them into a WPF VerticalAlignment and HorizontalAlignment
 * pair. Align clears every flag and sets the one that matches its arguments. Each flag setter
 * raises a change notification that the class handles itself in OnPropertyChanged. When at least
 * one flag is set, that handler raises PreviewAlignmentChanged, stores the derived alignments and
 * then raises AlignmentChanged. Two boolean guards stop either event from being raised again from
 * inside its own handlers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public class AlignmentDialogViewModel : ObservableObject
    {
        public AlignmentDialogViewModel()
        {
            // Subscribing to its own notifications is what links the flag setters to
            // recalculation; without it, setting a flag would never update VerticalAlignment or
            // raise the events.
            PropertyChanged += OnPropertyChanged;
        }

        public AlignmentDialogViewModel(VerticalAlignment vertical, HorizontalAlignment horizontal)
            : this()
        {
            // No handlers can be attached yet, so this only updates the stored alignments; both
            // events return early because they have no subscribers.
            Align(vertical, horizontal);
        }

        #region Public Methods

        /// <summary>
        /// Returns this so that calls can be chained after construction.
        /// </summary>
        public AlignmentDialogViewModel Align(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            AlignInternal(vertical, horizontal);
            return this;
        }

        #endregion Public Methods

        #region Service Methods

        /// <summary>
        /// Writes the backing fields directly so no notifications fire. Clearing through the
        /// properties would run OnPropertyChanged while other flags were still set and raise events
        /// for half-cleared states.
        /// </summary>
        void SetAll(bool value)
        {
            isTopLeft = value;
            isTopCenter = value;
            isTopRight = value;
            isCenterLeft = value;
            isCenterCenter = value;
            isCenterRight = value;
            isBottomLeft = value;
            isBottomCenter = value;
            isBottomRight = value;
        }

        /// <summary>
        /// False when no flag is set, which happens after Align with an unmatched combination or
        /// when the last set flag is cleared.
        /// </summary>
        bool AlignIsValid()
        {
            return IsTopLeft || IsTopCenter || IsTopRight || IsCenterLeft || IsCenterCenter || IsCenterRight
                   || IsBottomLeft || IsBottomCenter || IsBottomRight;
        }

        /// <summary>
        /// Combinations that involve Stretch match no branch, so all flags stay false, no
        /// notification fires, and VerticalAlignment and HorizontalAlignment keep their previous
        /// values.
        /// </summary>
        void AlignInternal(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            calculationInProgress = true;
            SetAll(false);

            if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Left)
            {
                IsTopLeft = true;
            }
            else if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Center)
            {
                IsTopCenter = true;
            }
            else if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Right)
            {
                IsTopRight = true;
            }
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Left)
            {
                IsCenterLeft = true;
            }
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Center)
            {
                IsCenterCenter = true;
            }
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Right)
            {
                IsCenterRight = true;
            }
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Left)
            {
                IsBottomLeft = true;
            }
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Center)
            {
                IsBottomCenter = true;
            }
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Right)
            {
                IsBottomRight = true;
            }

            calculationInProgress = false;
        }

        /// <summary>
        /// Outside Align the flags are not kept exclusive, so the first matching column wins in
        /// Left, Center, Right order: with IsTopRight and IsBottomLeft both true, this returns
        /// Left. Stretch comes back only when no flag is set.
        /// </summary>
        HorizontalAlignment CalculateHorizontalAlignment()
        {
            if (IsTopLeft || IsCenterLeft || IsBottomLeft)
                return HorizontalAlignment.Left;
            if (IsTopCenter || IsCenterCenter || IsBottomCenter)
                return HorizontalAlignment.Center;
            if (IsTopRight || IsCenterRight || IsBottomRight)
                return HorizontalAlignment.Right;
            return HorizontalAlignment.Stretch;
        }

        /// <summary>
        /// Rows are checked in Top, Center, Bottom order: with IsCenterLeft and IsBottomRight both
        /// true, this returns Center.
        /// </summary>
        VerticalAlignment CalculateVerticalAlignment()
        {
            if (IsTopLeft || IsTopCenter || IsTopRight)
                return VerticalAlignment.Top;
            if (IsCenterLeft || IsCenterCenter || IsCenterRight)
                return VerticalAlignment.Center;
            if (IsBottomLeft || IsBottomCenter || IsBottomRight)
                return VerticalAlignment.Bottom;
            return VerticalAlignment.Stretch;
        }

        #endregion Service Methods

        #region Handlers

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the nine flag properties raise notifications in this class, and each of their
            // names contains Is. Setting a flag to false also passes this filter.
            if (!e.PropertyName.Contains("Is"))
                return;

            // With every flag cleared there is nothing to derive, so the stored alignments and
            // both events are left untouched.
            if (!AlignIsValid())
                return;

            // The preview runs before the stored properties are updated, so a subscriber that
            // reads VerticalAlignment or HorizontalAlignment sees the old values while the event
            // args carry the new ones.
            FirePreviewAlignmentChanged();
            VerticalAlignment = CalculateVerticalAlignment();
            HorizontalAlignment = CalculateHorizontalAlignment();
            FireAlignmentChanged();
        }

        void FireAlignmentChanged()
        {
            // If a subscriber sets a flag, the nested OnPropertyChanged still updates the stored
            // alignments but does not raise AlignmentChanged a second time.
            if (alignmentChangedInProgress)
                return;

            if (AlignmentChanged == null)
                return;

            alignmentChangedInProgress = true;
            // The args are recomputed from the flags rather than read from the stored properties;
            // both give the same values at this point.
            AlignmentChanged(this, new AlignmentDialogChangedEventArgs(CalculateVerticalAlignment(), CalculateHorizontalAlignment()));
            alignmentChangedInProgress = false;
        }

        void FirePreviewAlignmentChanged()
        {
            // This guard is separate from the AlignmentChanged one. A preview subscriber that
            // changes a flag therefore still gets a nested AlignmentChanged, followed by the outer
            // one.
            if (calculationPreviewInProgress)
                return;

            if (PreviewAlignmentChanged == null)
                return;

            calculationPreviewInProgress = true;
            PreviewAlignmentChanged(this, new AlignmentDialogChangedEventArgs(CalculateVerticalAlignment(), CalculateHorizontalAlignment()));
            calculationPreviewInProgress = false;
        }
        #endregion Handlers

        #region Fields

        public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> AlignmentChanged;
        public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> PreviewAlignmentChanged;
        bool calculationInProgress;
        /// <summary>
        /// Backing fields for the grid. Only Align, together with SetAll, guarantees that exactly
        /// one of them is set.
        /// </summary>
        bool isTopLeft, isTopCenter, isTopRight, isCenterLeft, isCenterCenter, isCenterRight, isBottomLeft, isBottomCenter, isBottomRight;
        /// <summary>
        /// Holds the last alignment derived from a non-empty flag set.
        /// </summary>
        VerticalAlignment verticalAlignment;
        HorizontalAlignment horizontalAlignment;
        bool calculationPreviewInProgress;
        bool alignmentChangedInProgress;

        #endregion Fields

        #region Properties
        /// <summary>
        /// Setters notify on every assignment, even when the value is unchanged. Reassigning a flag
        /// therefore reruns OnPropertyChanged and raises both events again.
        /// </summary>
        public bool IsTopLeft
        {
            get { return isTopLeft; }
            set
            {
                isTopLeft = value;
                RaisePropertyChanged("IsTopLeft");
            }
        }

        public bool IsTopCenter
        {
            get { return isTopCenter; }
            set
            {
                isTopCenter = value;
                RaisePropertyChanged("IsTopCenter");
            }
        }

        public bool IsTopRight
        {
            get { return isTopRight; }
            set
            {
                isTopRight = value;
                RaisePropertyChanged("IsTopRight");
            }
        }

        public bool IsCenterLeft
        {
            get { return isCenterLeft; }
            set
            {
                isCenterLeft = value;
                RaisePropertyChanged("IsCenterLeft");
            }
        }

        public bool IsCenterCenter
        {
            get { return isCenterCenter; }
            set
            {
                isCenterCenter = value;
                RaisePropertyChanged("IsCenterCenter");
            }
        }

        public bool IsCenterRight
        {
            get { return isCenterRight; }
            set
            {
                isCenterRight = value;
                RaisePropertyChanged("IsCenterRight");
            }
        }

        public bool IsBottomLeft
        {
            get { return isBottomLeft; }
            set
            {
                isBottomLeft = value;
                RaisePropertyChanged("IsBottomLeft");
            }
        }

        public bool IsBottomCenter
        {
            get { return isBottomCenter; }
            set
            {
                isBottomCenter = value;
                RaisePropertyChanged("IsBottomCenter");
            }
        }

        public bool IsBottomRight
        {
            get { return isBottomRight; }
            set
            {
                isBottomRight = value;
                RaisePropertyChanged("IsBottomRight");
            }
        }

        /// <summary>
        /// Plain setter without notification, so writing it from OnPropertyChanged does not
        /// re-enter the handler. A direct assignment leaves the flags unchanged and is overwritten
        /// on the next flag change.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set { verticalAlignment = value; }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set { horizontalAlignment = value; }
        }

        #endregion Properties
    }
}
