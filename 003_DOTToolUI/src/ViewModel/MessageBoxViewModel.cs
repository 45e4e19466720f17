/*
 * Backs a simple message dialog with a text and an OK command, and sizes and titles the hosting
 * window to fit the content.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace GalriDor.ViewModel
{
    public enum MessageBoxType
    {
        Ok
    }

    public class MessageBoxViewModel : ViewModelBase
    {
        public MessageBoxViewModel(MainWindowViewModel mainVM, MainWindow mainWindow, string message, MessageBoxType messageBoxType, ICommand okCommand, string title)
        {
            Message = message;
            // With no command supplied, OK just sets `DialogResult` to true, which closes the
            // dialog.
            OKBtnCommand = okCommand ?? new RelayCommand(o => mainWindow.DialogResult = true);
            mainWindow.Title = title;
            mainWindow.SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// Parses the type name ignoring case, so "ok" maps to `MessageBoxType.Ok`; an unknown name
        /// makes `Enum.Parse` throw `ArgumentException`.
        /// </summary>
        public MessageBoxViewModel(MainWindowViewModel mainVM, MainWindow mainWindow, string message, string messageBoxType, ICommand okCommand, string title)
            : this(mainVM, mainWindow, message, (MessageBoxType)Enum.Parse(typeof(MessageBoxType), messageBoxType, true), okCommand, title)
        {
        }

        public string Message { get; }

        public ICommand OKBtnCommand { get; }
    }
}
