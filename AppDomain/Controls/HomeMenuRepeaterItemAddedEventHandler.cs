/*
 * Declares the handler signature raised when a home menu repeater item is added.
 */
using System;

namespace AppDomain.Controls
{
    public delegate void HomeMenuRepeaterItemAddedEventHandler(object sender, HomeMenuRepeaterItemAddedEventArgs args);
}
