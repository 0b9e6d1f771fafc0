using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;

namespace GARVADEX.BrokerApp.Service
{
    public class QuoteService
    {
        /// <summary>
        /// Creates the quote, or saves it again when it has an id; the model takes the quote and
        /// group ids that the server gives.
        /// </summary>
        public async Task<CreateQuoteResponseModel> CreateQuote(NewQuoteModel newQuoteModel)
        {
            newQuoteModel.IsQuoteChange = newQuoteModel.QuoteId != 0;
            var response = await new QuoteClient(ConfigurationManager.QuoteliteApiBasePath).CreateQuote(newQuoteModel);
            if (response.QuoteId != 0)
            {
                newQuoteModel.QuoteId = response.QuoteId;
                newQuoteModel.GroupId = response.GroupId;
                newQuoteModel.censusGroupId = response.GroupId;
            }
            return response;
        }
    }
}
