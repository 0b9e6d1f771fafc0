/*
 * Builds the carriers-and-rates step of a quick quote from the census members and quote model it
 * is given. GetAllCarrierLogos should finish before GetCarriersforMedicalSummary, because carriers
 * are matched to logos only when they are built. The rating call stores the full result and the
 * tier list, then ShowCarriers builds the bound collection from that stored result.
 * FilterByMetalsTiers rebuilds from the same result without a new call. PostCarrierWithQuoteId
 * saves only the carriers currently shown, so the tier filter decides what is saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// The last step of a quick quote: each carrier's plans and premiums for the census, which
    /// the metal tier buttons filter.
    /// </summary>
    public class CarrierAndRatesViewModel : BaseViewModel
    {
        /// <summary>
        /// The census. Each rating call reads it again to build its list of employees.
        /// </summary>
        readonly List<QuoteMember> quoteMembers;
        /// <summary>
        /// The unfiltered rating result. It stays null until GetCarriersforMedicalSummary gets a
        /// result, and ShowCarriers needs it to be set.
        /// </summary>
        List<CarrierAndRate> allCarrierAndRates;
        /// <summary>
        /// Starts empty, so a carrier built before the logos load gets a null logo path.
        /// </summary>
        List<CarrierLogo> carrierLogos = new List<CarrierLogo>();
        ObservableCollection<CarrierAndRate> carrierAndRates;

        public CarrierAndRatesViewModel(List<QuoteMember> quoteMembers, NewQuoteModel newQuoteModel)
        {
            this.quoteMembers = quoteMembers;
            NewQuoteModel = newQuoteModel;
        }

        public NewQuoteModel NewQuoteModel { get; }

        /// <summary>
        /// The carriers shown, with the plans of the selected tiers; null until they are loaded.
        /// </summary>
        public ObservableCollection<CarrierAndRate> CarrierAndRates
        {
            get { return carrierAndRates; }
            set { SetProperty(ref carrierAndRates, value); }
        }

        /// <summary>
        /// Every tier that a plan has, in tier order.
        /// </summary>
        public List<MetalTierType> MetalTierTypes { get; private set; } = new List<MetalTierType>();

        /// <summary>
        /// The selected tiers; none selected shows every plan.
        /// </summary>
        public List<MetalTierType> FilterMetalTierTypes { get; } = new List<MetalTierType>();

        private int carouselHeight = 500;
        public int CarouselHeight
        {
            get { return carouselHeight; }
            set { SetProperty(ref carouselHeight, value); }
        }

        private bool nextbuttonEnable = true;
        public bool NextbuttonEnable
        {
            get { return nextbuttonEnable; }
            set { SetProperty(ref nextbuttonEnable, value); }
        }

        public ICommand NextCommand
        {
            // Only sends carrierAndRatesNextEvent. Whichever page subscribes to that message does
            // the next step; nothing is saved here.
            get { return new Command(() => MessagingCenter.Send(new CommandMessage(""), "carrierAndRatesNextEvent")); }
        }

        public async Task GetAllCarrierLogos()
        {
            carrierLogos = await CarrierLogos.Load();
        }

        /// <summary>
        /// Rates the census with every carrier. A failed call leaves CarrierAndRates null.
        /// </summary>
        public async Task GetCarriersforMedicalSummary()
        {
            IsBusy = true;
            try
            {
                // Each member becomes one employee with no dependents, and a missing date of birth
                // goes out as DateTime.MinValue. An effective date that Convert.ToDateTime cannot
                // parse throws here and ends in the catch below.
                var request = new CarrierAndPlansRequestModel
                {
                    EmployeeList = quoteMembers.Select(m => new Employee
                    {
                        Id = m.Id,
                        Age = m.Age,
                        DateOfBirth = m.DOB ?? DateTime.MinValue,
                        FirstName = m.FirstName,
                        LastName = m.LastName,
                        ZipCode = m.ZipCode,
                        CountyCode = m.CountyCode,
                        Gender = m.GenderTypeId,
                        EmployeeType = m.MemberTypeId,
                        IsTobaccoUser = m.IsTobacco,
                        IsCOBRA = m.IsCobra,
                        dependents = new List<object>()
                    }).ToList(),
                    EffectiveDate = Convert.ToDateTime(NewQuoteModel.EffectiveDate),
                    EffectiveDateStr = NewQuoteModel.EffectiveDate,
                    EmployerZipCode = NewQuoteModel.zipCode,
                    EmployerCountyCode = NewQuoteModel.CountyCode,
                    SicCode = NewQuoteModel.sicCode,
                    QuoteType = ConfigurationManager.QuoteType,
                    bundleTypeId = ConfigurationManager.BundleTypeId
                };
                allCarrierAndRates = await new PlanApiClient(ConfigurationManager.PlanApiBasePath).GetCarriersforMedicalSummary(request);
                // Plans with no tier id are skipped. Plans are grouped by tier id and sorted by
                // that id, and each group is named after its first plan. For example, plans with
                // tier ids 3, 1 and 3 give the list [1, 3].
                MetalTierTypes = allCarrierAndRates.SelectMany(c => c.Plans).Where(p => p.MetalTypeTierId != null)
                    .GroupBy(p => p.MetalTypeTierId.Value).OrderBy(g => g.Key)
                    .Select(g => new MetalTierType { Order = g.Key, Metal = g.First().MetalTypeTierName }).ToList();
                // Applies any tier filter already chosen, so a reload keeps the broker's
                // selection.
                ShowCarriers();
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetCarriersforMedicalSummary", ex);
                CarrierAndRates = null;
            }
            // The catch does not rethrow, so the busy flag is cleared after both success and
            // failure.
            IsBusy = false;
        }

        /// <summary>
        /// Turns the tier's filter on, or off when it is on, and shows the carriers again.
        /// </summary>
        public void FilterByMetalsTiers(MetalTierType metalTierType)
        {
            // Tiers are matched by name without regard to case, so the tier passed in need not be
            // the same object as the one stored. Tapping a selected tier removes it, and tapping
            // an unselected tier adds it.
            var selected = FilterMetalTierTypes.FirstOrDefault(m => m.Metal.ToLower() == metalTierType.Metal.ToLower());
            if (selected != null)
            {
                FilterMetalTierTypes.Remove(selected);
            }
            else
            {
                FilterMetalTierTypes.Add(metalTierType);
            }
            ShowCarriers();
        }

        /// <summary>
        /// Saves the carriers shown as the quote's selected carriers.
        /// </summary>
        public async Task PostCarrierWithQuoteId()
        {
            // CarrierAndRates must already be loaded. With a filter on, any carrier whose plans
            // were all filtered out is not sent.
            await new QuoteClient(ConfigurationManager.QuoteliteApiBasePath).SaveQuoteCarrier(new PostCarriersRequestModel
            {
                QuoteId = NewQuoteModel.QuoteId,
                QuoteName = NewQuoteModel.QuoteName,
                QuoteTypeId = ConfigurationManager.QuoteType,
                ProductTypeId = ConfigurationManager.ProductTypeId,
                IsCurrentQuoteActivity = true,
                SelectedCarriersData = new SelectedCarriersData
                {
                    QuoteName = NewQuoteModel.QuoteName,
                    Quote = new Quote { Id = NewQuoteModel.QuoteId },
                    SelectedCarriersModelList = CarrierAndRates.Select(c => new SelectedCarriersModel
                    {
                        CarrierId = c.CarrierId,
                        Carrier = c.CarrierName,
                        OrionCarrierId = c.OrionCarrierId,
                        Order = c.Order,
                        BundleTypeId = ConfigurationManager.BundleTypeId,
                        EffectiveDate = NewQuoteModel.EffectiveDate
                    }).ToList()
                }
            });
        }

        /// <summary>
        /// A copy of the quote for Quote Lite; its id, or 0 when the copy failed.
        /// </summary>
        public async Task<int> CopyQuotefromApplication()
        {
            return await new QuoteClient(ConfigurationManager.QuoteliteApiBasePath).CopyQuotefromApplication(NewQuoteModel.QuoteId);
        }

        /// <summary>
        /// Each carrier with the plans of the selected tiers, summed over the census: the premium
        /// range, the plans that give its ends, and an employer contribution of half the lowest.
        /// A carrier with no such plan is left out.
        /// </summary>
        void ShowCarriers()
        {
            var shown = new List<CarrierAndRate>();
            foreach (var carrier in allCarrierAndRates)
            {
                // With no tiers selected, every plan is kept. Otherwise a plan is kept only when
                // its tier name matches a selected tier without regard to case. A plan with no
                // tier name is treated as "" and therefore passes only when no filter is on.
                var plans = carrier.Plans.Where(p => FilterMetalTierTypes.Count == 0 || FilterMetalTierTypes.Any(m => m.Metal.ToLower() == (p.MetalTypeTierName ?? "").ToLower())).ToList();
                if (plans.Count == 0)
                {
                    continue;
                }
                // Each plan's total is the sum of its employee premiums, sorted from lowest to
                // highest, so the first entry is the cheapest plan and the last is the dearest.
                // For example, totals of 400, 250 and 610 give "$250.00 - $610.00", name the 250
                // plan as the lowest cost, and give an employer contribution of "$125.00".
                var totals = plans.Select(p => (Plan: p, Premium: p.EmployeeRates.Sum(r => r.Premium))).OrderBy(t => t.Premium).ToList();
                shown.Add(new CarrierAndRate
                {
                    CarrierId = carrier.CarrierId,
                    CarrierName = carrier.CarrierName,
                    OrionCarrierId = carrier.OrionCarrierId,
                    Order = carrier.Order,
                    BenfitType = carrier.BenfitType,
                    CarrierLogo = carrierLogos.FirstOrDefault(l => l.CarrierId == carrier.CarrierId)?.Path,
                    EffectiveDate = NewQuoteModel.EffectiveDate,
                    Plans = plans,
                    MetalRangeLable = string.Join(", ", plans.Select(p => p.MetalTypeTierName).Distinct()),
                    MonthlyPremium = $"${totals.First().Premium:N2} - ${totals.Last().Premium:N2}",
                    LowestCostBasedOn = totals.First().Plan.PlanName,
                    HighestCostBasedOn = totals.Last().Plan.PlanName,
                    EmployerContribution = $"${totals.First().Premium / 2:N2}"
                });
            }
            // The old collection is replaced by a new one instead of being changed item by item,
            // so the binding sees a single property change.
            CarrierAndRates = new ObservableCollection<CarrierAndRate>(shown);
        }
    }
}
