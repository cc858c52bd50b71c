/*
 * Prices and records the upgrade of a member's existing membership, or of all products of a
 * package, to a new product or package. The caller sets the public properties, and
 * TryGetUpgradeScenario picks one of four scenarios from which source and target ids are set.
 * CalculateCost runs that scenario's calculator as a preview, leaving the private upgrade fields
 * unset. Upgrade runs the same calculator with caching on, then builds membership, billing,
 * payment and optional follow-up entities from the cached fields and saves them in one MySQL
 * transaction. Every calculator first runs the shared validation chain, which throws on the first
 * failing rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Web;
using CylaRio;
using AldeRix.CylaRio;
using Microsoft.ApplicationBlocks.Data;
using System.Data;
using NORROFEN;
using PRITANIX;
using AldeRix.QuavoLin;
using Newtonsoft.Json;
using Common = AldeRix.QuavoLin.Common;
using MySql.Data.MySqlClient;

namespace QuavoLin
{
    /// <summary>
    /// Holds one upgrade request as settable properties plus private fields that the cost
    /// calculators fill during Upgrade; _MemberProdcts is only ever added to and is never cleared.
    /// </summary>
    public class UpgradeMembership
    {
        /// <summary>
        /// Member whose memberships are upgraded; passed to data lookups, tax calculation, the
        /// overlap procedure and the member name query.
        /// </summary>
        public int MemberID { get; set; }
        /// <summary>
        /// Written as BillAtId on the billing entity and as tenantid to SaveUpgrade, while
        /// Bill_AtTenantID is passed separately as billatid.
        /// </summary>
        public int TenantID { get; set; }

        /// <summary>
        /// Decimal places used to round the total value for BillingAmt and Balance in
        /// GetBillingEntity.
        /// </summary>
        public int Posdecimal { get; set; }
        public int Companyid { get; set; }
        /// <summary>
        /// Tenant used for nearly every lookup, for tax, for the time zone behind CurrentDate and
        /// as the tenant on created entities.
        /// </summary>
        public int Bill_ForTenantID { get; set; }
        public int Bill_AtTenantID { get; set; }
        public int Userid { get; set; }
        /// <summary>
        /// Together with PackageId_To and CampaignId_To, which of these are null decides the
        /// scenario in TryGetUpgradeScenario; a campaign id switches lookups to the
        /// campaign-specific DAL overloads.
        /// </summary>
        public int? ProductId_To { get; set; }
        public int? PackageId_To { get; set; }
        public int? CampaignId_To { get; set; }
        public string TenantPrefix { get; set; }
        /// <summary>
        /// Compared against Upgrade_Type.STANDARD and Upgrade_Type.ADJUSTMENT; any other value
        /// makes the calculators throw "Unknown Upgrade Type".
        /// </summary>
        public string UpgradeType { get; set; }
        /// <summary>
        /// Read with .Value in validation, pricing and saving, so it must be set before
        /// CalculateCost or Upgrade is called.
        /// </summary>
        public DateTime? UpgradeDate { get; set; }
        /// <summary>
        /// Payment.amount is compared with the rounded billing amount to decide whether a follow-up
        /// record is attached.
        /// </summary>
        public UC_Payment Payment { get; set; }
        public UC_Followup Followup { get; set; }
        /// <summary>
        /// Ids of the memberships being upgraded; the product-source scenarios require exactly one
        /// and read only index 0, while package sources pass the whole list to the package lookup.
        /// </summary>
        public List<int> MemberproductIndoId_From { get; set; } 
        /// <summary>
        /// Null or 0 marks the source as a standalone product; any other value marks it as a
        /// package.
        /// </summary>
        public int? Mepi_packageid { get; set; }
        
        /// <summary>
        /// Lazily computes the tenant's local time on first read and then returns that same value,
        /// so every date derived within one instance shares a single instant; Bill_ForTenantID must
        /// be set before the first read.
        /// </summary>
        DateTime CurrentDate
        {
            get
            {
                _CurrentDateTime = _CurrentDateTime == DateTime.MinValue ? Common.GetCurrentTimeByTimeZone(Common.GetTenantTimeZone(Bill_ForTenantID)).DateTime : _CurrentDateTime;
                return _CurrentDateTime;
            }
        }

        /// <summary>
        /// DateTime.MinValue is the "not yet computed" marker checked by CurrentDate.
        /// </summary>
        DateTime _CurrentDateTime = DateTime.MinValue;

        /// <summary>
        /// Source memberships collected by the calculators during Upgrade; their ids are marked as
        /// updated, linked in SaveUpgrade and used by ProcessRevenue.
        /// </summary>
        List<MemberProduct> _MemberProdcts;
        /// <summary>
        /// This and the next three fields are filled only when a calculator runs with
        /// AddMemberberProductFields true, and are read afterwards by the entity builders and
        /// GetBillingEntity.
        /// </summary>
        UpgradeToProductsAndCampaign _UpgradeToProductsAndCampaign;
        UpgradeCost_Resonse _UpgradeCost_Resonse;
        MemberPackage _MemberPackage;
        UpgradeToPackage _UpgradeToPackage;

        /// <summary>
        /// Both lists start empty so Count checks and Add calls work before any data is loaded.
        /// </summary>
        public UpgradeMembership()
        {
            _MemberProdcts = new List<MemberProduct>();
            MemberproductIndoId_From = new List<int>();
        }

        /// <summary>
        /// Saves the upgrade. Pricing and caching must come first, because the billing entity reads
        /// the cached cost response; after that every database write shares one transaction and the
        /// bill response is returned only after commit.
        /// </summary>
        public BillingresPonse Upgrade(decimal DiscountAmt = 0)
        {

            BillingModel _BillingModel = new BillingModel();
            // Runs the scenario's calculator with caching on; this must precede GetBillingEntity,
            // which reads _UpgradeCost_Resonse.
            ClsMembershipData[] _ClsMembershipData = GetMemberShipData_byScenario(DiscountAmt);
            for (int i = 0; i < _ClsMembershipData.Length; i++)
            {
                // Gives each membership row a position index 0, 1, 2 and so on in array order.
                _ClsMembershipData[i].UniqueId = i;
            }
            _BillingModel.ClsMembershipData = _ClsMembershipData;
            _BillingModel.isFamilyOrCorpMembership = false;
            _BillingModel.Companyid = Companyid;
            _BillingModel.ClsBillingData = GetBillingEntity();
            _BillingModel.ClsPaymentData = new ClsPaymentData[] { GetPaymentEntity() };
            _BillingModel.BILL_STATUS = "Upgraded";

            // A follow-up is needed when the member does not pay the full billed amount: with
            // BillingAmt "105.46" and Payment.amount 100 the values differ, so Followup must be
            // set on the request.
            if (Convert.ToDecimal(_BillingModel.ClsBillingData.BillingAmt) != Payment.amount)
            {
                _BillingModel.ClsFollowupData = GetFollowup();
            }

            // This assignment settles the stored value: a follow-up entity when amounts differ,
            // null when the payment equals the billed amount.
            _BillingModel.ClsFollowupData = Convert.ToDecimal(_BillingModel.ClsBillingData.BillingAmt) != Payment.amount ? GetFollowup() : null;

            // Marking old memberships, saving the bill, linking old to new and posting revenue all
            // run on this transaction, so a failure before Commit leaves none of them committed
            // once the transaction is disposed.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {

                try
                {


                    // For package sources this holds every product of the member's package,
                    // because the calculator added all of them.
                    int[] Mepiids = _MemberProdcts.Select(i => i.Mepi_memberProductInfoId).ToArray();
                    // Updates the old membership rows inside the transaction, stamping them with
                    // Userid and CurrentDate.
                    UpgradeDAL.updateMemberProductinfobyID(tran, Mepiids, Userid, CurrentDate);

                    // SaveBill returns JSON; deserializing it yields Insmembershipids, the ids of
                    // the memberships the bill created.
                    string result = AldeRix.QuavoLin.purchase.SaveBill(_BillingModel, tran, true);
                    var _BillingresPonse = JsonConvert.DeserializeObject<BillingresPonse>(result);

                    // Links each old id, converted to a string, to the new ids, recording whether
                    // the upgrade was standard.
                    PRITANIX.UpgradeBLL.SaveUpgrade(
                        tran: tran,
                        tenantid: TenantID,
                        updg_MemberProductInfoFrom: Mepiids.Select(Mepid => Mepid.ToString()).ToArray(),
                        updg_MemberProductInfoTo: _BillingresPonse.Insmembershipids,
                        updg_UpgradeDate: UpgradeDate.Value,
                        updg_CreatedDate: DateTime.Now,
                        updg_CreatedBy: Userid,
                        updg_memberId: MemberID,
                        IsStandard: UpgradeType == Upgrade_Type.STANDARD,
                        billatid: Bill_AtTenantID);

                    // Runs after SaveBill so that the new membership id exists for the revenue
                    // step.
                    ProcessRevenue(tran, _BillingresPonse);

                    // Reached only when all earlier steps succeeded; nothing above is committed
                    // otherwise.
                    tran.Commit();
                    return _BillingresPonse;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    tran.Dispose();
                }
            }
        }

        /// <summary>
        /// Posts the revenue transfer from the old membership to the new one inside the caller's
        /// transaction, choosing what to do by re-inferring the scenario.
        /// </summary>
        void ProcessRevenue(MySqlTransaction tran, BillingresPonse BillingresPonse)
        {
            UpgradeScenarios _UpgradeScenarios = TryGetUpgradeScenario();

            if (_UpgradeScenarios == UpgradeScenarios.ProductToProduct)
            {
                // Reads index 0 of both the source list and the inserted ids; in this scenario the
                // source list holds exactly one membership because the scenario requires one
                // source id.
                int mepid = _MemberProdcts[0].Mepi_memberProductInfoId;
                int newmepid = Convert.ToInt32(BillingresPonse.Insmembershipids[0]);
                DateTime activationdate = _MemberProdcts[0].Mepi_ActivationDate;
                bool isstandard = UpgradeType == Upgrade_Type.STANDARD;

                // Receives the old and new ids, the old activation date and the upgrade kind, all
                // on the shared transaction.
                UpgradeRevenue.ProcessRev(
                    upgradeDate:UpgradeDate.Value,
                    oldmepiId:mepid,
                    newMepid:newmepid,
                    oldMepiActDate:activationdate,
                    isStandardUpgrade: isstandard,
                    userId: Userid,
                    tran: tran);
            }
            else if (_UpgradeScenarios == UpgradeScenarios.ProductToPackage)
            {
            }


        }

        /// <summary>
        /// Checks the cases in order and returns the first match: a single standalone source going
        /// to a product or campaign is ProductToProduct; a single standalone source going to a
        /// package or campaign is ProductToPackage; a package source going to a package or campaign
        /// is PackageToPackage; a package source going to a product or campaign is
        /// PackageToProduct.
        /// </summary>
        UpgradeScenarios TryGetUpgradeScenario()
        {
            // Treats an unset id and an id of 0 alike, so Mepi_packageid 0 counts as "no package".
            Func<int?, bool> NullOrZero = (i) => i == null || i.Value == 0;

            // Example: one source id, Mepi_packageid 0, ProductId_To 7, PackageId_To null gives
            // ProductToProduct. With both ProductId_To and PackageId_To set, all four tests fail
            // and the method throws.
            if (MemberproductIndoId_From.Count == 1 && NullOrZero(Mepi_packageid) && PackageId_To == null && (ProductId_To != null || CampaignId_To != null))
            {
                return UpgradeScenarios.ProductToProduct;
            }
            else if (MemberproductIndoId_From.Count == 1 && NullOrZero(Mepi_packageid) && ProductId_To == null && (PackageId_To != null || CampaignId_To != null))
            {
                return UpgradeScenarios.ProductToPackage;
            }
            else if (NullOrZero(Mepi_packageid) == false && ProductId_To == null && (PackageId_To != null || CampaignId_To != null))
            {
                // The package branches do not check the number of source ids, since a package
                // source usually spans several memberships.
                return UpgradeScenarios.PackageToPackage;
            }
            else if (NullOrZero(Mepi_packageid) == false && PackageId_To == null && (ProductId_To != null || CampaignId_To != null))
            {
                return UpgradeScenarios.PackageToProduct;
            }
            else
            {
                throw new Exception("Unable To Infer UpgradeScenario");
            }
        }

        /// <summary>
        /// Public price preview. It runs the same validations as Upgrade, so it throws where
        /// Upgrade would, but passes false so the private upgrade fields are not filled.
        /// </summary>
        public UpgradeCost_Resonse CalculateCost(decimal DiscountAmt = 0)
        {
            UpgradeScenarios _UpgradeScenarios = TryGetUpgradeScenario();

            if (_UpgradeScenarios == UpgradeScenarios.ProductToProduct)
            {
                return CalculateCost_ProductToProduct(false, DiscountAmt);
            }
            else if (_UpgradeScenarios == UpgradeScenarios.PackageToPackage)
            {
                return CalculateCost_PackageToPackage(false, DiscountAmt);
            }
            else if (_UpgradeScenarios == UpgradeScenarios.ProductToPackage)
            {
                return CalculateCost_ProductToPackage(false, DiscountAmt);
            }
            else if (_UpgradeScenarios == UpgradeScenarios.PackageToProduct)
            {
                return CalculateCost_PackageToProduct(false, DiscountAmt);
            }
            else
            {
                throw new Exception("UnKnown Scenario");
            }
        }

        /// <summary>
        /// Prices a package-to-package upgrade. Adjustment spreads the deferred value of every old
        /// package product across the new package's products by cost share; Standard pairs old
        /// products with new ones of the same type and charges the difference. Totals are the sums
        /// of the per-product net cost and tax.
        /// </summary>
        UpgradeCost_Resonse CalculateCost_PackageToPackage(bool AddMemberberProductFields = false, decimal Discountamt = 0)
        {

            // The local variable has the same name as the field, which is why the caching block
            // below writes through this.
            MemberPackage _MemberPackage = UpgradeDAL.GetMemberPackage_ByMepiIds(MemberID, Bill_ForTenantID, MemberproductIndoId_From.ToArray());

            var _UpgradeToPackage = CampaignId_To.HasValue
                ? UpgradeDAL.GetUpgradeToPackage_ById(Bill_ForTenantID, PackageId_To.Value, CampaignId_To.Value)
                : UpgradeDAL.GetUpgradeToPackage_ById(Bill_ForTenantID, PackageId_To.Value);

            // Validation covers every product of the member's package and runs before any pricing.
            TryValidateAllFromProductValidation(_MemberPackage.Packageproducts.ToArray());

            UpgradeCost_Resonse _UpgradeCost_Resonse;
            if (UpgradeType == Upgrade_Type.ADJUSTMENT)
            {
                // The deferred value is taken at UpgradeDate, while the new products are dated
                // from CurrentDate.
                decimal DefferdValue = GetDefferedValueFromRevenue(_MemberPackage.Packageproducts, UpgradeDate.Value);

                var Package_Prod_details = GetPackageProductDetails(_UpgradeToPackage, CurrentDate, DefferdValue);

                _UpgradeCost_Resonse = new UpgradeCost_Resonse()
                {
                    NetCost = Package_Prod_details.Aggregate(decimal.Zero, (sum, prod) => sum + prod.Netcost),
                    TaxValue = Package_Prod_details.Aggregate(decimal.Zero, (sum, prod) => sum + prod.TaxValue),
                };

                // These per-product rows are what ApplyGetOverlappingProds adjusts and what
                // GetMembershipEnt_AnyToPack turns into membership entities.
                _UpgradeCost_Resonse.Package_ProductDetails.AddRange(Package_Prod_details);
            }
            else if (UpgradeType == Upgrade_Type.STANDARD)
            {
                var Package_Prod_details = GetPackageProductDetails_standard(

                    packageTo: _UpgradeToPackage,

                    memberPackageFrom: _MemberPackage);

                _UpgradeCost_Resonse = new UpgradeCost_Resonse()
                {
                    NetCost = Package_Prod_details.Aggregate(decimal.Zero, (sum, prod) => sum + prod.Netcost),
                    TaxValue = Package_Prod_details.Aggregate(decimal.Zero, (sum, prod) => sum + prod.TaxValue),
                };

                _UpgradeCost_Resonse.Package_ProductDetails.AddRange(Package_Prod_details);
            }
            else
            {
                throw new Exception("Unknown Upgrade Type");
            }

            // Only Upgrade passes true, so the overlap date adjustment runs only when saving and
            // previews show unadjusted activation dates.
            if (AddMemberberProductFields)
            {
                this._MemberPackage = _MemberPackage;
                _MemberProdcts.AddRange(_MemberPackage.Packageproducts);
                this._UpgradeToPackage = _UpgradeToPackage;
                this._UpgradeCost_Resonse = _UpgradeCost_Resonse;

                // Moves activation dates of new products that would overlap the member's other
                // memberships, ignoring the package products being replaced.
                ApplyGetOverlappingProds(_UpgradeCost_Resonse.Package_ProductDetails, _MemberPackage.Packageproducts.ToArray());

            }

            // A discount of zero or less leaves the computed cost untouched.
            if (Discountamt > decimal.Zero)
            {
                ApplyToPackageDiscount(Discountamt, _UpgradeToPackage, _UpgradeCost_Resonse);
            }

            return _UpgradeCost_Resonse;
        }

        /// <summary>
        /// Prices a single product upgrading to a product. Standard keeps the old activation date
        /// and credits what was paid, e.g. base cost 1200 minus 800 paid gives 400, validdays 365
        /// sets expiry 364 days after activation, and 24 sessions minus 5 used leaves 19.
        /// Adjustment credits deferred revenue instead, starts on CurrentDate and grants all target
        /// sessions.
        /// </summary>
        UpgradeCost_Resonse CalculateCost_ProductToProduct(bool AddMemberberProductFields = false, decimal Discountamt = 0)
        {
            // Named like the field but holds one membership; the caching block uses this. to add
            // it to the list.
            MemberProduct _MemberProdcts = UpgradeDAL.TryGetMemberProducts_byid(MemberID, Bill_ForTenantID, MemberproductIndoId_From[0]);

            UpgradeToProductsAndCampaign _UpgradeToProductsAndCampaign =
                CampaignId_To.HasValue
                ? UpgradeDAL.GetUpgradeToProductsAndCampaign_CampProdId(Bill_ForTenantID, ProductId_To.Value, CampaignId_To.Value)
                : UpgradeDAL.GetUpgradeToProductsAndCampaign_ProdId(Bill_ForTenantID, ProductId_To.Value);

            TryValidateAllFromProductValidation(new MemberProduct[] { _MemberProdcts });

            UpgradeCost_Resonse _UpgradeCost_Resonse;

            if (UpgradeType == Upgrade_Type.STANDARD)
            {
                _UpgradeCost_Resonse = new UpgradeCost_Resonse();
                _UpgradeCost_Resonse.NetCost = Convert.ToDecimal(_UpgradeToProductsAndCampaign.prod_basecost - _MemberProdcts.Mepi_actualAmount);
                _UpgradeCost_Resonse.New_ActivationDate = _MemberProdcts.Mepi_ActivationDate;
                _UpgradeCost_Resonse.New_ExpiryDate = _UpgradeCost_Resonse.New_ActivationDate.AddDays(_UpgradeToProductsAndCampaign.prod_validdays - 1);
                _UpgradeCost_Resonse.Sessions = _UpgradeToProductsAndCampaign.prod_sessions - _MemberProdcts.Sessionused;
                // Tax is zero when the target has no tax data; otherwise it is computed on the net
                // cost just set.
                _UpgradeCost_Resonse.TaxValue = _UpgradeToProductsAndCampaign.taxdata == null
                    ? decimal.Zero
                    :  UpgradeBLL.GetTotalTax(
                        ActualAmount: _UpgradeCost_Resonse.NetCost,
                        taxdetails: _UpgradeToProductsAndCampaign.taxdata.ToArray(),
                        memberid: MemberID,
                        tenantid: Bill_ForTenantID);
            }
            else if (UpgradeType == Upgrade_Type.ADJUSTMENT)
            {
                var _memfr = new List<MemberProduct>() { _MemberProdcts };

                _UpgradeCost_Resonse = new UpgradeCost_Resonse();
                // Net cost is the target base cost minus the deferred value left on the old
                // membership at UpgradeDate.
                _UpgradeCost_Resonse.NetCost = Convert.ToDecimal(_UpgradeToProductsAndCampaign.prod_basecost) -
                              GetDefferedValueFromRevenue(_memfr, UpgradeDate.Value);
                _UpgradeCost_Resonse.New_ActivationDate = CurrentDate;
                _UpgradeCost_Resonse.New_ExpiryDate = _UpgradeCost_Resonse.New_ActivationDate.AddDays(_UpgradeToProductsAndCampaign.prod_validdays - 1);
                _UpgradeCost_Resonse.Sessions = _UpgradeToProductsAndCampaign.prod_sessions;
                _UpgradeCost_Resonse.TaxValue = _UpgradeToProductsAndCampaign.taxdata == null
                    ? decimal.Zero
                    :  UpgradeBLL.GetTotalTax(
                        ActualAmount: _UpgradeCost_Resonse.NetCost,
                        taxdetails: _UpgradeToProductsAndCampaign.taxdata.ToArray(),
                        memberid: MemberID,
                        tenantid: Bill_ForTenantID);
            }
            else
            {
                throw new Exception("Unknown Upgrade Type");
            }

            // Only during Upgrade are the source membership, the target and the cost stored for
            // later entity building.
            if (AddMemberberProductFields)
            {
                this._MemberProdcts.Add(_MemberProdcts);
                this._UpgradeToProductsAndCampaign = _UpgradeToProductsAndCampaign;
                this._UpgradeCost_Resonse = _UpgradeCost_Resonse;
            }

            // Apply Discount This Applies for Both Standard and Adjustment
            if (Discountamt > decimal.Zero)
            {
                // Net cost becomes the response's OriginalCost minus the discount, and tax is
                // recomputed on that reduced amount.
                _UpgradeCost_Resonse.NetCost = _UpgradeCost_Resonse.OriginalCost - Discountamt;
                _UpgradeCost_Resonse.DiscountAmount = Discountamt;
                _UpgradeCost_Resonse.TaxValue = _UpgradeToProductsAndCampaign.taxdata == null
                                                ? decimal.Zero
                                                : UpgradeBLL.GetTotalTax(
                                                    ActualAmount: _UpgradeCost_Resonse.NetCost,
                                                    taxdetails: _UpgradeToProductsAndCampaign.taxdata.ToArray(),
                                                    memberid: MemberID,
                                                    tenantid: Bill_ForTenantID);
            }

            return _UpgradeCost_Resonse;
        }

        /// <summary>
        /// Prices a single product upgrading to a package. Only Adjustment is handled; a Standard
        /// request reaches the else branch and throws.
        /// </summary>
        UpgradeCost_Resonse CalculateCost_ProductToPackage(bool AddMemberberProductFields = false, decimal Discountamt = 0)
        {
            MemberProduct _MemberProduct = UpgradeDAL.TryGetMemberProducts_byid(MemberID, Bill_ForTenantID, MemberproductIndoId_From[0]);

            var _UpgradeToPackage = CampaignId_To.HasValue
            ? UpgradeDAL.GetUpgradeToPackage_ById(Bill_ForTenantID, PackageId_To.Value, CampaignId_To.Value)
            : UpgradeDAL.GetUpgradeToPackage_ById(Bill_ForTenantID, PackageId_To.Value);

            TryValidateAllFromProductValidation(new MemberProduct[] { _MemberProduct });

            UpgradeCost_Resonse _UpgradeCost_Resonse;
            
            if (UpgradeType == Upgrade_Type.ADJUSTMENT)
            {
                var _memfr = new List<MemberProduct>() { _MemberProduct };

                // Copies the cached CurrentDate, so every new package product gets the same
                // activation instant.
                DateTime _CurrentDate = CurrentDate;
                decimal DefferdValue = GetDefferedValueFromRevenue(_memfr, UpgradeDate.Value);

                // Spreads the one old membership's deferred value across the target products in
                // proportion to their base costs.
                var Package_Prod_details = GetPackageProductDetails(_UpgradeToPackage, _CurrentDate, DefferdValue);

                _UpgradeCost_Resonse = new UpgradeCost_Resonse()
                {
                    NetCost = Package_Prod_details.Aggregate(decimal.Zero, (sum, prod) => sum + prod.Netcost),
                    TaxValue = Package_Prod_details.Aggregate(decimal.Zero, (sum, prod) => sum + prod.TaxValue),
                };

                _UpgradeCost_Resonse.Package_ProductDetails.AddRange(Package_Prod_details);
            }
            else
            {
                throw new Exception("Unknown Upgrade Type");
            }

            if (AddMemberberProductFields)
            {
                _MemberProdcts.Add(_MemberProduct);
                this._UpgradeToPackage = _UpgradeToPackage;
                this._UpgradeCost_Resonse = _UpgradeCost_Resonse;

                // Shifts new activation dates around the member's other memberships, excluding the
                // membership being replaced.
                ApplyGetOverlappingProds(_UpgradeCost_Resonse.Package_ProductDetails, new MemberProduct[] { _MemberProduct });

            }


            // A positive discount is applied across the package products by percentage in
            // ApplyToPackageDiscount.
            if (Discountamt > decimal.Zero)
            {
                ApplyToPackageDiscount(Discountamt, _UpgradeToPackage, _UpgradeCost_Resonse);
            }

            return _UpgradeCost_Resonse;

        }

        /// <summary>
        /// Prices a package upgrading to a single product. Only Adjustment is handled: net cost is
        /// the product base cost minus the summed deferred value of every old package product,
        /// starting on CurrentDate with the product's full sessions.
        /// </summary>
        UpgradeCost_Resonse CalculateCost_PackageToProduct(bool AddMemberberProductFields = false, decimal Discountamt = 0)
        {
            MemberPackage _MemberPackage = UpgradeDAL.GetMemberPackage_ByMepiIds(MemberID, Bill_ForTenantID, MemberproductIndoId_From.ToArray());

            UpgradeToProductsAndCampaign _UpgradeToProductsAndCampaign =
                CampaignId_To.HasValue
                ? UpgradeDAL.GetUpgradeToProductsAndCampaign_CampProdId(Bill_ForTenantID, ProductId_To.Value, CampaignId_To.Value)
                : UpgradeDAL.GetUpgradeToProductsAndCampaign_ProdId(Bill_ForTenantID, ProductId_To.Value);

            TryValidateAllFromProductValidation(_MemberPackage.Packageproducts.ToArray());

            UpgradeCost_Resonse _UpgradeCost_Resonse;
            if (UpgradeType == Upgrade_Type.ADJUSTMENT)
            {

                decimal _ProductCost = Convert.ToDecimal(_UpgradeToProductsAndCampaign.prod_basecost);
                decimal _DefferedValue = GetDefferedValueFromRevenue(_MemberPackage.Packageproducts, UpgradeDate.Value);

                _UpgradeCost_Resonse = new UpgradeCost_Resonse();
                _UpgradeCost_Resonse.NetCost = _ProductCost - _DefferedValue;

                _UpgradeCost_Resonse.New_ActivationDate = CurrentDate;

                // Expiry counts the activation day as day one, so validdays 30 ends 29 days after
                // activation.
                _UpgradeCost_Resonse.New_ExpiryDate = _UpgradeCost_Resonse.New_ActivationDate.AddDays(_UpgradeToProductsAndCampaign.prod_validdays - 1);
                _UpgradeCost_Resonse.Sessions = _UpgradeToProductsAndCampaign.prod_sessions;

                _UpgradeCost_Resonse.TaxValue = _UpgradeToProductsAndCampaign.taxdata == null
                    ? decimal.Zero
                    :  UpgradeBLL.GetTotalTax(
                        ActualAmount: _UpgradeCost_Resonse.NetCost,
                        taxdetails: _UpgradeToProductsAndCampaign.taxdata.ToArray(),
                        memberid: MemberID,
                        tenantid: Bill_ForTenantID);
            }
            else
            {
                throw new Exception("Unknown Upgrade Type");
            }

            // Caches all old package products so Upgrade marks each of them and passes all their
            // ids to SaveUpgrade.
            if (AddMemberberProductFields)
            {
                this._MemberPackage = _MemberPackage;
                _MemberProdcts.AddRange(_MemberPackage.Packageproducts);
                this._UpgradeToProductsAndCampaign = _UpgradeToProductsAndCampaign;
                this._UpgradeCost_Resonse = _UpgradeCost_Resonse;
            }

            // Same discount rule as the product target: OriginalCost minus discount, then tax on
            // the result.
            if (Discountamt > decimal.Zero)
            {
                _UpgradeCost_Resonse.NetCost = _UpgradeCost_Resonse.OriginalCost - Discountamt;
                _UpgradeCost_Resonse.DiscountAmount = Discountamt;
                _UpgradeCost_Resonse.TaxValue = _UpgradeToProductsAndCampaign.taxdata == null
                                                ? decimal.Zero
                                                : UpgradeBLL.GetTotalTax(
                                                    ActualAmount: _UpgradeCost_Resonse.NetCost,
                                                    taxdetails: _UpgradeToProductsAndCampaign.taxdata.ToArray(),
                                                    memberid: MemberID,
                                                    tenantid: Bill_ForTenantID);
            }

            return _UpgradeCost_Resonse;
        }

        /// <summary>
        /// Sends the ids as one comma-joined string such as "11,12,13" to the stored procedure and
        /// throws if it returns any row.
        /// </summary>
        void TryValidateIfMepiAlreadyUpgraded(MemberProduct[] memberProductFrom)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                var MepiArray = string.Join(",", memberProductFrom.Select(mepi => mepi.Mepi_memberProductInfoId.ToString()));
                DataTable _DataTable = SqlHelper.ExecuteDataset(

                    connection: con,

                    spName: "Proc_CheckUpgradedRecords",

                    parameterValues: MepiArray).Tables[0];
                if (_DataTable.Rows.Count > 0)
                {
                    throw new Exception("Allready Upgraded Once!");
                }
            }
        }

        /// <summary>
        /// Queries each source membership at UpgradeDate and throws on the first that returns
        /// freeze rows.
        /// </summary>
        void TryValidateFutureDatedFreeze(MemberProduct[] memberProductinfo)
        {
            DateTime _CurrentDate = CurrentDate;
            foreach (MemberProduct mepi in memberProductinfo)
            {
                DataTable Freezedata = PRITANIX.UpgradeBLL.CheckFutureDatedfreez(MemberID, mepi.Mepi_memberProductInfoId, UpgradeDate.Value);

                if (Freezedata.Rows.Count > 0)
                {
                    throw new Exception("Product cant be upgraded in the freeze period,");
                }
            }
        }

        /// <summary>
        /// Queries each source membership for schedules at UpgradeDate and throws on the first that
        /// returns rows.
        /// </summary>
        void TryValidateFutureDatedAppointment(MemberProduct[] memberProductinfo)
        {
            DateTime _CurrentDate = CurrentDate;
            foreach (MemberProduct mepi in memberProductinfo)
            {
                DataTable Scheduledata = Common.Get_FutureDated_Schedule(mepi.Mepi_memberProductInfoId, UpgradeDate.Value);
                if (Scheduledata.Rows.Count > 0)
                {
                    throw new Exception("Please cancel all the scheduled appointments in order to proceed.");
                }
            }
        }

        /// <summary>
        /// Rejects any source purchased after UpgradeDate; an upgrade dated exactly at the purchase
        /// time passes.
        /// </summary>
        void TryValidatePurchaseDate(MemberProduct[] memberProductinfo)
        {
            if (memberProductinfo.Any(mepi => UpgradeDate < mepi.PurchaseDate))
            {
                throw new Exception("Upgrade cant be done before purchase date!");
            }
        }

        /// <summary>
        /// Applies to Standard upgrades only, and a locking value of 0 disables it. Example:
        /// activation on day D with 30 locking days rejects any UpgradeDate before midnight of
        /// D+30.
        /// </summary>
        void TryValidateUpgradeUnlockingDays(MemberProduct[] memberProductinfo)
        {
            foreach (var mepi in memberProductinfo)
            {
                if (UpgradeType == Upgrade_Type.STANDARD && mepi.Prod_UpgradeLockingDays != 0 &&
                    UpgradeDate < mepi.Mepi_ActivationDate.Date.AddDays(mepi.Prod_UpgradeLockingDays))
                {
                    throw new Exception(string.Format("Product cant be upgraded before {0} days", mepi.Prod_UpgradeLockingDays));
                }

            }
        }

        /// <summary>
        /// Adjustment upgrades skip this check; Standard upgrades throw if any source membership
        /// has transfer details.
        /// </summary>
        void TryValidateTranferedMembership(MemberProduct[] memberProductinfoids)
        {
            if (UpgradeType == Upgrade_Type.ADJUSTMENT)
                return;

            // Checks the memberships in parallel and stops once any check finds a transfer.
            bool istransfered = memberProductinfoids
                .AsParallel()
                .Any(Mepidid =>
                {
                    using (DataProvider.GetConnection())
                    {
                        return TransferBLL.TryGet_Transfer_Details(Mepid: Mepidid.Mepi_memberProductInfoId) != null;
                    }
                });

            if (istransfered)
                throw new Exception("You Cannot Statndard Upgrade transfered Membership");
        }

        /// <summary>
        /// Checks whether revenue is closed for the upgrade date, tenant-wide, since member 0 is passed.
        /// </summary>
        void TryValidateIsRevenueClosed()
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                // Passes the tenant's own connection and throws when the period is closed.
                if (RevenueRecognition.IsRevenueClosed(UpgradeDate: UpgradeDate.Value, MemberID: 0, TenantId: Bill_ForTenantID, odbConn: con))
                {
                    throw new Exception("Accounting period closed for the selected upgrade date.");
                }
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order, so when several rules fail the caller sees only the
        /// first message.
        /// </summary>
        void TryValidateAllFromProductValidation(MemberProduct[] memberProductinfoids)
        {
            TryValidateIfMepiAlreadyUpgraded(memberProductinfoids);
            TryValidateFutureDatedFreeze(memberProductinfoids);
            TryValidateFutureDatedAppointment(memberProductinfoids);
            TryValidatePurchaseDate(memberProductinfoids);
            TryValidateUpgradeUnlockingDays(memberProductinfoids);
            TryValidateTranferedMembership(memberProductinfoids);
            TryValidateIsRevenueClosed();
        }

        /// <summary>
        /// Throws unless UpgradeType is STANDARD or ADJUSTMENT, rejects a product target together
        /// with a package or campaign and a package target together with a product or campaign, and
        /// requires an UpgradeDate and at least one source id.
        /// </summary>
        void Validate_Construction()
        {
            if (UpgradeType != Upgrade_Type.STANDARD && UpgradeType != Upgrade_Type.ADJUSTMENT)
            {
                throw new Exception("Invalid UpgradeType");
            }
            if (ProductId_To != null && (PackageId_To != null || CampaignId_To != null))
            {
                throw new Exception("Seriously How  Could you select both product and package or Campign");
            }
            if (PackageId_To != null && (ProductId_To != null || CampaignId_To != null))
            {
                throw new Exception("Seriously How  Could you select both product and package or Campign");
            }
            if (CampaignId_To != null && (PackageId_To != null || CampaignId_To != null))
            {
                throw new Exception("Seriously How  Could you select both product and package or Campign");
            }
            if (UpgradeDate == null)
            {
                throw new Exception("Please Fill Upgrade Date");
            }

            if (MemberproductIndoId_From.Count == 0)
            {
                throw new Exception("Please Fill Membership For Upgrade");
            }
        }

        #region BillingModel  php to json data

        /// <summary>
        /// Builds the single membership entity for a product target from the cached target and
        /// cost; a calculator must have run with caching on first.
        /// </summary>
        ClsMembershipData[] GetMembershipEnt_AnyToProd()
        {
            var MembershipEnt = FillMemberShipData(_UpgradeToProductsAndCampaign);

            return new ClsMembershipData[1] { MembershipEnt };
        }

        /// <summary>
        /// Builds one membership entity per product of the cached target package, then overwrites
        /// dates, amounts and sessions with that product's own detail row; the discount percent is
        /// shared by all rows.
        /// </summary>
        ClsMembershipData[] GetMembershipEnt_AnyToPack()
        {
            var DiscountPercent = _UpgradeCost_Resonse.Calculate_DiscountPerCent;
            var memberEntArray = _UpgradeToPackage.Packageproducts
                .Select(prod => FillMemberShipData(prod)).ToList();

            memberEntArray.ForEach(MepiData =>
            {
                // Rowid carries the package link id as a string and is parsed back to find the
                // matching detail row; First throws if none matches.
                int _PackageLinkid = Convert.ToInt32(MepiData.Rowid);
                var packageProddetail = _UpgradeCost_Resonse.Package_ProductDetails
                    .First(prod => prod.PackageLinkid == _PackageLinkid);


                // These dates may already have been moved by ApplyGetOverlappingProds.
                MepiData.Actdate = packageProddetail.ActivationDate.ToString();
                MepiData.Expdate = packageProddetail.ExpiryDate.ToString();

                MepiData.Mepi_ActivationDate = MepiData.Actdate;
                MepiData.Mepi_ExpiryDate = MepiData.Expdate;
                MepiData.Mepi_ActualAmount = Convert.ToString(packageProddetail.Netcost);
                MepiData.Mepi_DiscountAmount = packageProddetail.DiscountAmount.ToString();
                MepiData.Mepi_DiscountPercent = DiscountPercent.ToString();
                MepiData.Mepi_NoOfSession = packageProddetail.Sessions.ToString();
            });

            return memberEntArray.ToArray();
        }

        ClsMembershipData FillMemberShipData(UpgradeToProductsAndCampaign _UpgradeToProductsAndCampaign)
        {
            // Fills the entity from the target and the package-level cost response. Mepi_Status is
            // "1" when the new activation is not after CurrentDate, so an adjustment starting on
            // CurrentDate is "1"; for package targets the money and date fields are replaced
            // afterwards.
            return new ClsMembershipData()
            {
                Productid = _UpgradeToProductsAndCampaign.prod_productid.ToString(),
                ProductName = _UpgradeToProductsAndCampaign.prod_name,
                Actdate = _UpgradeCost_Resonse.New_ActivationDate.ToString(),
                Expdate = _UpgradeCost_Resonse.New_ExpiryDate.ToString(),
                Producttype = _UpgradeToProductsAndCampaign.prod_type,
                Rowid = _UpgradeToProductsAndCampaign.PackagelinkId.ToString(),
                OverlappingMsg = false,
                campaignid = _UpgradeToProductsAndCampaign.camp_campaignid.ToString(),
                basecost = _UpgradeToProductsAndCampaign.prod_basecost.ToString(),
                netcost = _UpgradeCost_Resonse.NetCost.ToString(),
                Mepi_tenantId = Bill_ForTenantID.ToString(),
                mepi_MemberId = MemberID.ToString(),
                Mepi_ProductID = _UpgradeToProductsAndCampaign.prod_productid.ToString(),
                Mepi_packageId = _UpgradeToProductsAndCampaign.pack_packageid.ToString(),
                Mepi_CampaignID = _UpgradeToProductsAndCampaign.camp_campaignid.ToString(),
                Mepi_BaseCost = _UpgradeToProductsAndCampaign.prod_basecost.ToString(),
                Mepi_DiscountAmount = _UpgradeCost_Resonse.DiscountAmount.ToString(),
                Mepi_DiscountPercent = _UpgradeCost_Resonse.Calculate_DiscountPerCent.ToString(),
                Mepi_ActualAmount = _UpgradeCost_Resonse.NetCost.ToString(),
                Mepi_Status = _UpgradeCost_Resonse.New_ActivationDate <= CurrentDate ? "1" : "0",
                Mepi_ActivationDate = _UpgradeCost_Resonse.New_ActivationDate.ToString(),
                Mepi_ExpiryDate = _UpgradeCost_Resonse.New_ExpiryDate.ToString(),
                Mepi_CreatedBy = Userid.ToString(),
                Mepi_CreatedDate = DateTime.Now.ToString(),
                Mepi_MemberProductType = "Purchase",
                Mepi_userdiscount = _UpgradeCost_Resonse.Calculate_DiscountPerCent.ToString(),
                Mepi_ProdValidDays = _UpgradeToProductsAndCampaign.prod_validdays.ToString(),
                Mepi_ProdUsableDays = _UpgradeToProductsAndCampaign.prod_usabledays.ToString(),
                Mepi_NoOfSession = _UpgradeCost_Resonse.Sessions.ToString(),
                Mepi_ProdType = _UpgradeToProductsAndCampaign.prod_type,
                Activationearlierthenpurchasedate = null,
                Mepi_Comments = "Upgraded Records",
                mepi_column25 = "0",
                Prod_ProductMonth = 0,
                Mepi_IsRecurring = false,
                Mepi_RecurringPrice = "0",
                proDiscount = _UpgradeCost_Resonse.DiscountAmount.ToString(),
                Min_Installment_No = "0",
                campaignName = _UpgradeToProductsAndCampaign.camp_name,
                packageName = "",
                newagreement = 0,
                taxdetails = _UpgradeToProductsAndCampaign.taxdata,
                memberid = MemberID,
                groupid = 0,
                brandid = 0,
                centerid = Bill_ForTenantID,
                dontcheckoverlapping = false,
                Validdays = _UpgradeToProductsAndCampaign.prod_validdays.ToString()
            };
        }

        /// <summary>
        /// Builds the bill header from the cached cost response. Math.Round on a decimal uses
        /// round-half-to-even by default, so a total of 212.345 with Posdecimal 2 bills "212.34",
        /// and a payment of 200 leaves a Balance of 12.34.
        /// </summary>
        ClsBillingData GetBillingEntity()
        {
            // Looks up the billing name and enrollment date with a separate database query.
            var _MemberName_Enqdate = GetMembernameAndEnquiryDate(MemberID);
            string Membername = _MemberName_Enqdate.Item1;
            DateTime EnqueryDate = _MemberName_Enqdate.Item2;

            return new ClsBillingData()
            {
                CurrentDateTime = CurrentDate,
                Tenantid = Bill_ForTenantID,
                BillAtId = TenantID,
                BillForId = Bill_ForTenantID,
                Memberid = MemberID,
                Userid = Userid,
                hidcompulsoryfield = "",
                BillOwner = Userid.ToString(),
                productselected = "",
                Balance = Math.Round(_UpgradeCost_Resonse.TotalValue, Posdecimal) - Payment.amount,
                ReceiptAmtPaid = Payment.amount.ToString(),
                BillingAmt = Math.Round(_UpgradeCost_Resonse.TotalValue, Posdecimal).ToString(),
                Additionalpaymentamt = "0",
                membershiptotal = _UpgradeCost_Resonse.NetCost.ToString(),
                Emailid = "",
                Enquirydate = EnqueryDate,
                Memberpurchase_sessionownerrequired = "false",
                Userdiscount = _UpgradeCost_Resonse.DiscountAmount,
                ReceiptComments = "Upgrade",
                Billingname = Membername,
                Purchasedate = UpgradeDate.Value,
                ExternalBillno = "",
                ExternalReceiptno = "",
                BillType = "",
                TenantPrefix = TenantPrefix,
                posdecimal = Posdecimal
            };
        }

        /// <summary>
        /// Reads the member's name as first and last name joined by a space, with a missing part
        /// becoming empty, plus the enrollment date, using a parameterized query.
        /// </summary>
        Tuple<string, DateTime> GetMembernameAndEnquiryDate(int memberid)
        {
            string query_member = @"Select concat(ifnull(meco_firstname,''),' ',ifnull(meco_lastname,'')) as MemberName,meco_enrollmentdate
                           from gym_memberCommon
                           Where meco_commonid = @memberid";
            using (MySqlConnection myconn = DataProvider.GetConnection())
            {
                // CommandBehavior.CloseConnection closes the connection when the reader is
                // disposed.
                myconn.Open();
               
                MySqlCommand cmd = new MySqlCommand(query_member);
                cmd.Connection = myconn;
                cmd.Parameters.Add(new MySqlParameter("@memberid", memberid));
                using (MySqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    // The result of Read is not checked; if no row matches, reading the columns
                    // throws.
                    dr.Read();
                    return new Tuple<string, DateTime>(dr["MemberName"].ToString(), Convert.ToDateTime(dr["meco_enrollmentdate"]));
                }
            }
            
        }

        /// <summary>
        /// Builds the single payment row from the Payment request. The creation timestamps are
        /// recomputed from the tenant time zone on each call instead of using CurrentDate, so they
        /// can differ slightly from the billing time.
        /// </summary>
        ClsPaymentData GetPaymentEntity()
        {
            return new ClsPaymentData
            {
                Bipy_tenantId = Bill_ForTenantID.ToString(),
                Bipy_BillNo = null,

                Bipy_AmountPaid = Payment.amount.ToString(),
                Bipy_PaymentType = Payment.paymenttype,
                Bipy_bankName = Payment.bankname,
                Bipy_branchName = Payment.branchname,
                Bipy_CreditCardType = Payment.cardtype,
                Bipy_CreaditCardNo = Payment.instrumentno,
                Bipy_AuthenticNo = Payment.authcode,
                Bipy_issueBank = Payment.bankname,
                Bipy_Createdby = Userid.ToString(),
                Bipy_CreatedDate = Common.GetCurrentTimeByTimeZone(Common.GetTenantTimeZone(Bill_ForTenantID)).DateTime.ToString(),
                Bipy_ChequeDate = Payment.instrumentdate,
                Bipy_ChequeNo = Payment.instrumentno,
                Bipy_ChequeStatus = "",

                // Minors
                Bipy_BillComments = "",
                Bipy_col1 = null,
                Bipy_col2 = null,
                Bipy_col3 = null,
                Bipy_col4 = null,
                Bipy_col5 = null,
                Bipy_col6 = null,
                Bipy_col7 = null,
                Bipy_col8 = null,
                Bipy_col9 = Payment.instrumentexpiry,
                Bipy_col10 = Common.GetCurrentTimeByTimeZone(Common.GetTenantTimeZone(Bill_ForTenantID)).DateTime.ToString(),
                Bipy_col11 = null,
                Bipy_col12 = null,
                Bipy_col13 = null,
                Bipy_col14 = null,
                Bipy_col15 = null,
                Bipy_col16 = null,
                Bipy_col17 = null,
                Bipy_col18 = null,
                Bipy_col19 = null,
                Bipy_col20 = null,
                Bipy_col21 = Payment.machinetype,
                Bipy_col22 = null,
                Bipy_col23 = null,
                Bipy_col24 = null,
                Bipy_col25 = null,
                strcreateddate = Common.GetCurrentTimeByTimeZone(Common.GetTenantTimeZone(Bill_ForTenantID)).DateTime.ToString(),
                Bipy_PaymentTerminal = ""
            };
        }

        /// <summary>
        /// Maps the Followup request onto the follow-up entity; Followup must be set whenever the
        /// payment differs from the billed amount.
        /// </summary>
        ClsFollowupData GetFollowup()
        {
            // expecteddate passes followupdate through Convert.ToDateTime, so a value that cannot
            // be converted throws here.
            return new ClsFollowupData
            {
                assignto = Followup.assignedto,
                expectedamt = Followup.expectedamount,
                expecteddate = Convert.ToDateTime(Followup.followupdate).ToString(),

                followupdate = Followup.followupdate,
                followupstatus = Followup.followupstatus,
                callcomments = Followup.comments,
                callconvertibility = Followup.convertability,
                callresponse = Followup.callresponse,
                contacttype = Followup.contacttype,
                followuptype = Followup.followuptype,
                message = Followup.comments,
                nextdate = Followup.nextfollowupdate,
                nextfollowupdate = Followup.nextfollowupdate
            };
        }

        #endregion

        /// <summary>
        /// Splits a credit across a package's products by base cost share. Example: PackageCost
        /// 1000 gives 10 per percent, a product costing 300 is 30 percent, so with a deferred value
        /// of 200 it gets 60 off and a net cost of 240, activating on the given date.
        /// </summary>
        List<PackageProd_details> GetPackageProductDetails(
            UpgradeToPackage _PackageTo,
            DateTime CurrentDate,
            decimal DefferedValue)
        {

            var ProductDetails = new List<PackageProd_details>();

            // The divisor passes through CheckZero before each product's percentage is computed.
            decimal OnePercent_Pack = _PackageTo.PackageCost / 100;

            _PackageTo.Packageproducts.ForEach(prod =>
            {
                decimal prodpercent = Convert.ToDecimal(prod.prod_basecost) / OnePercent_Pack.CheckZero();

                decimal DiscountAmount = (DefferedValue * prodpercent) / 100;

                ProductDetails.Add(new PackageProd_details()
                {
                    ProductId = prod.prod_productid,
                    ActivationDate = CurrentDate,
                    PackageLinkid = prod.PackagelinkId,
                    prod_type = Convert.ToInt32(prod.prod_type),
                    validdays = prod.prod_validdays,
                    Netcost = Convert.ToDecimal(prod.prod_basecost) - DiscountAmount,
                    TaxValue = prod.taxdata.Count == 0 ? decimal.Zero : UpgradeBLL.GetTotalTax(Convert.ToDecimal(prod.prod_basecost) - DiscountAmount, prod.taxdata.ToArray(), MemberID, Bill_ForTenantID),
                    Sessions = prod.prod_sessions
                });
            }
            );

            return ProductDetails;
        }

        /// <summary>
        /// For Standard package upgrades, pairs each old product with the unused new product of the
        /// same type having the most valid days, charging the difference and keeping the old
        /// activation date. Example: old types 1 and 1 against new A (type 1, 365 days), B (type 1,
        /// 180), C (type 2, 30) pairs A then B, and C is then added at full price from CurrentDate.
        /// </summary>
        List<PackageProd_details> GetPackageProductDetails_standard(
            UpgradeToPackage packageTo,
            MemberPackage memberPackageFrom)
        {
            var ProductDetails = new List<PackageProd_details>();

            memberPackageFrom.Packageproducts.ForEach(FromProd =>
                {
                    // This query is lazy and re-reads ProductDetails each time, so products paired
                    // in earlier iterations are excluded.
                    var Processedproducts = ProductDetails.Select(p => p.PackageLinkid);

                    // First throws when no unused new product of the same type remains for an old
                    // product.
                    var Toprod = packageTo.Packageproducts
                        
                        .Where(candidate => !Processedproducts.Contains(candidate.PackagelinkId))
                        .Where(candidate => FromProd.Prod_Type == Convert.ToInt32(candidate.prod_type))
                        .OrderByDescending(candidate => candidate.prod_validdays).First();
                            
                    ProductDetails.Add(new PackageProd_details()
                    {
                        ActivationDate = FromProd.Mepi_ActivationDate,
                        validdays = Toprod.prod_validdays,
                        Netcost = Convert.ToDecimal(Toprod.prod_basecost - FromProd.Mepi_actualAmount),
                        PackageLinkid = Toprod.PackagelinkId,
                        ProductId = Toprod.prod_productid,
                        prod_type = Convert.ToInt32(Toprod.prod_type),
                        Sessions = Toprod.prod_sessions - FromProd.Sessionused,
                        TaxValue = Toprod.taxdata.Count == 0 ? decimal.Zero : UpgradeBLL.GetTotalTax(Convert.ToDecimal(Toprod.prod_basecost - FromProd.Mepi_actualAmount), Toprod.taxdata.ToArray(), MemberID, Bill_ForTenantID)
                    });
                });

            // Every new product not paired with an old one starts on CurrentDate at full base cost
            // and full sessions.
            var TobeActivatedProducts = packageTo.Packageproducts
                .Where(Toprod => !ProductDetails.Select(p => p.PackageLinkid).Contains(Toprod.PackagelinkId))
                .Select(_Toprod => new PackageProd_details()
                {
                   
                    ActivationDate = CurrentDate,
                    validdays = _Toprod.prod_validdays,
                    Netcost = Convert.ToDecimal(_Toprod.prod_basecost),
                    PackageLinkid = _Toprod.PackagelinkId,
                    ProductId = _Toprod.prod_productid,
                    prod_type = Convert.ToInt32(_Toprod.prod_type),
                    Sessions = _Toprod.prod_sessions,
                    TaxValue = _Toprod.taxdata.Count == 0 ? decimal.Zero : UpgradeBLL.GetTotalTax(Convert.ToDecimal(_Toprod.prod_basecost), _Toprod.taxdata.ToArray(), MemberID, Bill_ForTenantID)
                });

            ProductDetails.AddRange(TobeActivatedProducts);

            return ProductDetails;

        }

        /// <summary>
        /// Sets the overall net cost to OriginalCost minus the discount, then gives each product
        /// the same percentage. Example: 10 percent on an originalAmount of 240 takes 24 off for a
        /// net of 216, with tax recomputed on 216 and the total tax re-summed.
        /// </summary>
        void ApplyToPackageDiscount(decimal Discountamt, UpgradeToPackage _PackageTo, UpgradeCost_Resonse _UpgradeCost_Resonse)
        {
            // overal
            _UpgradeCost_Resonse.NetCost = _UpgradeCost_Resonse.OriginalCost - Discountamt;
            _UpgradeCost_Resonse.DiscountAmount = Discountamt;

            // Package Prod details Eack
            _UpgradeCost_Resonse.Package_ProductDetails.ForEach(prod =>
            {
                // Tax data is matched by product id; if no target product has that id,
                // FirstOrDefault yields null and reading taxdata throws.
                var taxdata = _PackageTo.Packageproducts
                    .FirstOrDefault(product => product.prod_productid == prod.ProductId).taxdata;

                decimal discount = (prod.originalAmount * _UpgradeCost_Resonse.Calculate_DiscountPerCent / 100);

                prod.Netcost = prod.originalAmount - discount;
                prod.DiscountAmount = discount;
                prod.TaxValue = taxdata.Count == 0 ? decimal.Zero : UpgradeBLL.GetTotalTax(prod.Netcost, taxdata.ToArray(), MemberID, Bill_ForTenantID);
            }
            );

            _UpgradeCost_Resonse.TaxValue =
                _UpgradeCost_Resonse.Package_ProductDetails.Aggregate(decimal.Zero, (sum, prod) => sum + prod.TaxValue);
        }

        /// <summary>
        /// Sends every new product's dates to the overlap stored procedure, excluding the source
        /// memberships, and replaces each returned row's activation date on the detail whose
        /// PackageLinkid matches the row's id.
        /// </summary>
        void ApplyGetOverlappingProds(List<PackageProd_details> prod_Details, MemberProduct[] Products)
        {

            // Dates are shifted one day earlier and formatted yyyy-MM-dd, so an activation on day
            // D is sent as D-1.
            var memberoverlapJson_Array = prod_Details.Select(prod => new MemberoverlapJson()
            {
                mepi_productid = prod.ProductId,
                mepi_prodtype = prod.prod_type,
                mepi_activationdate = prod.ActivationDate.AddDays(-1).ToString("yyyy-MM-dd"),
                mepi_expirydate = prod.ExpiryDate.AddDays(-1).ToString("yyyy-MM-dd"),
                validdays = prod.validdays,
                id = prod.PackageLinkid,
                guid = "@panda@123@",
            });

            // The member's other memberships are checked from UpgradeDate, and the source ids are
            // passed as a comma list to be ignored.
            MySqlParameter[] parameterValues = new MySqlParameter[]{

                new MySqlParameter("p_param", JsonConvert.SerializeObject(memberoverlapJson_Array)),
                new MySqlParameter("p_memberid", MemberID), 
                new MySqlParameter("p_startdate", UpgradeDate),
                new MySqlParameter("p_Product_ignore",string.Join<int>(",",Products.Select(p=>p.Mepi_memberProductInfoId)))

            };

            using (MySqlConnection cmsDBconn = DataProvider.GetConnection())
            {

            DataTable dt = SqlHelper.ExecuteDataset(cmsDBconn, "proc_Get_Activation_Expiry_Dates_OverlappingProduct", parameterValues).Tables[0];

              foreach (DataRow dr in dt.Rows)
                {
                    // First throws if the procedure returns an id that is not among the details.
                    var prod = prod_Details.First(detail => detail.PackageLinkid == Convert.ToInt32(dr["id"]));
                    prod.ActivationDate = Convert.ToDateTime(dr["mepi_activationdate_new"]);
                }
            }
            

          
        }

        /// <summary>
        /// Runs the scenario's calculator with caching on; the returned cost is discarded because
        /// the entity builders read the cached fields instead. Product targets yield one entity and
        /// package targets one per package product.
        /// </summary>
        ClsMembershipData[] GetMemberShipData_byScenario(decimal DiscountAmt)
        {
            UpgradeScenarios _UpgradeScenarios = TryGetUpgradeScenario();

            if (_UpgradeScenarios == UpgradeScenarios.ProductToProduct)
            {
                var _UpgradeCost_Resonse = CalculateCost_ProductToProduct(true, DiscountAmt);

                return GetMembershipEnt_AnyToProd();
            }
            else if (_UpgradeScenarios == UpgradeScenarios.PackageToPackage)
            {
                var _UpgradeCost_Resonse = CalculateCost_PackageToPackage(true, DiscountAmt);

                return GetMembershipEnt_AnyToPack();
            }
            else if (_UpgradeScenarios == UpgradeScenarios.ProductToPackage)
            {
                var _UpgradeCost_Resonse = CalculateCost_ProductToPackage(true, DiscountAmt);

                return GetMembershipEnt_AnyToPack();
            }
            else if (_UpgradeScenarios == UpgradeScenarios.PackageToProduct)
            {
                var _UpgradeCost_Resonse = CalculateCost_PackageToProduct(true, DiscountAmt);

                return GetMembershipEnt_AnyToProd();
            }
            else
            {
                throw new Exception("UnKnown Scenario");
            }
        }

        /// <summary>
        /// Returns the combined deferred value of the given memberships at UpgradeDate, used as the
        /// credit in adjustment pricing.
        /// </summary>
        decimal GetDefferedValueFromRevenue(List<MemberProduct> MemberShips, DateTime UpgradeDate)
        {
            
            // With the setting "0", the revenue module computes the value of each membership, and
            // the values are summed.
            if (ConfigurationManager.AppSettings["disable_revenue_fusion"] == "0")
            {
                // The transaction only feeds the revenue calculations; it is disposed without a
                // commit.
                using (MySqlTransaction tran = DataProvider.GetTransaction())
                {

                    UpgradeRevenue _UpgradeRevenue;
                    try
                    {
                        decimal DefferedValue = decimal.Zero;
                        foreach (MemberProduct MemberShip in MemberShips)
                        {
                            // Each old membership is evaluated as an adjustment with a new
                            // membership id of 0, and only its DefferedValue is read.
                            _UpgradeRevenue = new UpgradeRevenue(
                                upgradeDate: UpgradeDate,
                                oldmepiId: MemberShip.Mepi_memberProductInfoId,
                                newMepid: 0,
                                oldMepiActDate: MemberShip.Mepi_ActivationDate,
                                isStandardUpgrade: false,
                                userId: Userid,
                                tran: tran);
                            DefferedValue += _UpgradeRevenue.DefferedValue;
                        }
                        return DefferedValue;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                    finally
                    {
                        tran.Dispose();
                    }
                }
            }
            else
            {
                // Any setting other than "0", including a missing key, takes this path.
                using (MySqlConnection odbConn = DataProvider.GetConnection())
                {
                    // Only the first membership's billing id is passed, with all ids as a list
                    // like "11,12"; an empty list makes First throw.
                    int billingid = MemberShips.First().Bill_billingid;

                    var membershpidstring = string.Join(",", MemberShips.Select(m => m.Mepi_memberProductInfoId));

                    return RevenueCommon.GetTotalDeferred(billingid, membershpidstring, odbConn, UpgradeDate);
                }
            }
        }



    }

    
}
