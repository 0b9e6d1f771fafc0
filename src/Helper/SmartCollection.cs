using System.Collections.ObjectModel;

namespace GARVADEX.BrokerApp.Helper
{
    /// <summary>
    /// The observable list that the suggestion lists bind to.
    /// </summary>
    public class SmartCollection<T> : ObservableCollection<T>
    {
    }
}
