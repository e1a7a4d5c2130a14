using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages
{
    /// <summary>
    /// Tells the screen which asset question (by its view id) was tapped.
    /// </summary>
    public class QuestionClickedMessage : MvxMessage
    {
        public QuestionClickedMessage(object sender) : base(sender) { }

        public string Id { get; set; }
    }
}
