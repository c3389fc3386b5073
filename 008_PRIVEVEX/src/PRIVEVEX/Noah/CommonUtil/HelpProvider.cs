/*
 * Lets WPF elements carry a help topic ID in an attached property and opens the matching help page
 * when the Help command (normally F1) reaches them. The static constructor binds
 * ApplicationCommands.Help for the FrameworkElement class, so every such element can answer the
 * command. Executed reads the element's TopicID and passes the supported IDs to Text.LoadHelpText.
 */
using System.Windows;
using System.Windows.Input;

namespace PRIVEVEX.Noah.CommonUtil
{
    public static class HelpProvider
    {
        /// <summary>
        /// Registered without metadata, so an element with no value set reads the default value of
        /// HelpTextID.
        /// </summary>
        public static readonly DependencyProperty TopicIDProperty =
            DependencyProperty.RegisterAttached("TopicID", typeof(HelpTextID), typeof(HelpProvider));

        static HelpProvider()
        {
            // 注册Help命令传播
            CommandManager.RegisterClassCommandBinding(
                typeof(FrameworkElement),
                new CommandBinding(ApplicationCommands.Help, Executed, CanExecute));
        }

        // CanExecute event
        public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled, so this binding never greys out Help.
            e.CanExecute = true;

            // 不提示帮助，让其继续向下游传播
            e.Handled = false;
        }

        // Executed event
        public static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Handled is set before the topic is checked, so the first FrameworkElement on the
            // route ends the command even when its topic opens nothing, and outer elements'
            // TopicIDs are not read.
            if (sender is FrameworkElement element)
            {
                // 已经处理
                e.Handled = true;

                // 获取绑定topic的id
                HelpTextID topicId = GetTopicID(element);

                // Only the two route topics open help; None and any other ID do nothing.
                switch (topicId)
                {
                    case HelpTextID.None:
                        break;
                    case HelpTextID.NoahPatientRoute:
                        Text.LoadHelpText(HelpTextID.NoahPatientRoute);
                        break;
                    case HelpTextID.IncomingNoahPatientRoute:
                        Text.LoadHelpText(HelpTextID.IncomingNoahPatientRoute);
                        break;
                    default:
                        break;
                }
            }
        }

        #region TopicID AttachedProperty
        public static HelpTextID GetTopicID(DependencyObject obj)
        {
            return (HelpTextID)obj.GetValue(TopicIDProperty);
        }

        public static void SetTopicID(DependencyObject obj, HelpTextID value)
        {
            obj.SetValue(TopicIDProperty, value);
        }
        #endregion

    }
}
