namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// The request service menu needs only the busy flag of BaseViewModel.
    /// </summary>
    public class RequestServiceViewModel : BaseViewModel
    {
    }
}
