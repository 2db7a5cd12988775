/*
 * Event arguments that pass handlers one StackLayout, fixed at construction.
 */
using System;
using Xamarin.Forms;
namespace DorraLio.Views
{
    public class DetailMyEventArgs : EventArgs
    {
        public StackLayout detailsStack { get; }
        public DetailMyEventArgs(StackLayout stack)
        {
            // Stored as given; null is accepted.
            detailsStack = stack;
        }
    }
}
