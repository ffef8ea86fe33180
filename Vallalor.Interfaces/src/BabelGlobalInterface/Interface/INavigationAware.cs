/*
 * Receives the name-keyed parameter dictionary when the implementer is navigated to.
 */
using System.Collections.Generic;

namespace BabelGlobalInterface.Interface
{
    public interface INavigationAware
    {
        void OnNavigatedTo(IDictionary<string, object> parameters);
    }
}
