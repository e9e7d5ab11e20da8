// Stand-in for the message box of the maker's WAFramework library, which can't be had: a small
// dialog with the message and Yes and No buttons.
using System.Windows;
using System.Windows.Controls;

namespace WAFramework
{
    public class MessageBoxWindow : Window
    {
        public enum MessageType
        {
            Yes_No
        }

        public enum BoxType
        {
            Warning
        }

        public enum ActualResult
        {
            No,
            Yes
        }

        private TextBlock messageTextBlock = new TextBlock { Margin = new Thickness(0, 0, 0, 10), MaxWidth = 400, TextWrapping = TextWrapping.Wrap };

        /// <summary>
        /// Yes only when the Yes button is clicked; closing the dialog any other way leaves No.
        /// </summary>
        public ActualResult Result = ActualResult.No;

        public MessageBoxWindow(MessageType messageType, BoxType boxType)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            Button yesButton = new Button { Content = "Yes", Width = 75, IsDefault = true };
            yesButton.Click += delegate
            {
                Result = ActualResult.Yes;
                Close();
            };
            Button noButton = new Button { Content = "No", Width = 75, Margin = new Thickness(5, 0, 0, 0), IsCancel = true };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(yesButton);
            buttons.Children.Add(noButton);
            StackPanel content = new StackPanel { Margin = new Thickness(10) };
            content.Children.Add(messageTextBlock);
            content.Children.Add(buttons);
            Content = content;
        }

        public string MessageCaption
        {
            get { return Title; }
            set { Title = value; }
        }

        public string MessageText
        {
            get { return messageTextBlock.Text; }
            set { messageTextBlock.Text = value; }
        }
    }
}
