using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.DTO.Account;
using Ufida.T.SM.UIP;
using Ufida.T.SM.UIP.SetupAccount;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 004: the account set-up wizard. The values a step's [AjaxMethod] saves are kept per signed-in session (AccountValue)
    /// and read by the next. The wizard runs behind sign-in, which is not rebuilt: its steps run in-process under a user set
    /// as the sign-in would set it. The purchase controller, which needs no sign-in, runs through AjaxPro.
    /// </summary>
    public class Part004Tests
    {
        /// <summary>
        /// xUnit builds the class for each test, so each test gets a fresh session id. The wizard
        /// values saved under that session don't reach another test.
        /// </summary>
        public Part004Tests()
        {
            // Signs a user in for this process, with a session of its own.
            TPContext.Current.SetUser(new UserInfo { UserID = "1", SessionID = "wizard-" + Guid.NewGuid() });
        }

        /// <summary>Runs a step's [AjaxMethod] on the arguments of a JSON object, those left out at their default, as AjaxPro does.</summary>
        private static JToken Step(Type controller, string method, object arguments)
        {
            MethodInfo m = controller.GetMethod(method);
            JObject given = JObject.FromObject(arguments ?? new object());
            // Parameters are matched by name. One left out gets its default for a value type, else
            // null; cbMultiCurrency left out, for example, is false.
            object[] values = m.GetParameters().Select(p => given[p.Name] != null ? given[p.Name].ToObject(p.ParameterType)
                : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            // A new controller for each call: nothing carries from step to step except what
            // AccountValue keeps.
            object result = m.Invoke(Activator.CreateInstance(controller), values);
            return result == null ? null : JToken.FromObject(result);
        }

        /// <summary>
        /// Saves the named functions as enabled ("1") under Period. IsPartnerClass is always saved
        /// as "0", so partner classes are off in every test that calls this.
        /// </summary>
        private static void EnableFunctions(params string[] names)
        {
            AccountValue.SaveAccount(AccountEnum.Period, names.Select(n => new AccInformationDTO { Name = n, Value = "1" })
                .Concat(new[] { new AccInformationDTO { Name = "IsPartnerClass", Value = "0" } }).ToList());
        }

        private static IList<AccInformationDTO> Saved(AccountEnum key)
        {
            return (IList<AccInformationDTO>)AccountValue.GetAccount(key);
        }

        [Fact]
        public void BusinessOptionsStepSavesTheEnabledOptionsForTheNextStep()
        {
            EnableFunctions("IsMultiCurrency", "PriceMode", "ExchangeRatePrecision");

            Step(typeof(CreateBizOptionsController), "NextStepMethod", new
            {
                tbCurrencyCode = "RMB", tbCurrencyName = "Renminbi", tbCurrencySymbol = "¥",
                cbPartnerClass = true, cbMultiCurrency = true, rblValuationMode = "2", rcbExchangeNum = "5"
            });

            var currency = (CurrencyStruct)AccountValue.GetAccount(AccountEnum.DefaultCurrency);
            Assert.Equal("RMB", currency.Code);
            IList<AccInformationDTO> options = Saved(AccountEnum.BizOptions);
            Assert.Equal("1", options.Single(o => o.Name == "IsMultiCurrency").Value);
            Assert.Equal("2", options.Single(o => o.Name == "PriceMode").Value);
            Assert.Contains(options, o => o.Name == "ExchangeRatePrecision");
            // IsPartnerClass is not enabled: its check box is not saved.
            Assert.DoesNotContain(options, o => o.Name == "IsPartnerClass");

            // The controls of the options page show as the enabled functions say.
            var visible = Step(typeof(CreateBizOptionsController), "GetControlVisibleStatus", null).ToDictionary(i => (string)i["Name"], i => (string)i["Code"]);
            Assert.Equal("1", visible["cbMultiCurrency"]);
            Assert.Equal("0", visible["cbPartnerClass"]);
        }

        [Fact]
        public void ExchangeRatePrecisionIsSavedOnlyWithMultipleCurrencies()
        {
            EnableFunctions("ExchangeRatePrecision");

            // ExchangeRatePrecision is enabled, but with cbMultiCurrency false its value isn't
            // saved.
            Step(typeof(CreateBizOptionsController), "NextStepMethod", new { cbMultiCurrency = false, rcbExchangeNum = "5" });

            Assert.DoesNotContain(Saved(AccountEnum.BizOptions), o => o.Name == "ExchangeRatePrecision");
        }

        [Fact]
        public void FinanceStepsAlwaysSaveCodingLevelAndTradeKind()
        {
            // No function enabled: Period holds only IsPartnerClass "0".
            EnableFunctions();

            Step(typeof(CreateFIOptionsController), "NextStepMethod", new { cbNeedApprove = true, codingLevel = "4-2-2", industryCode = "07" });
            Step(typeof(CreatePopOptionsController), "NextStepMethod", new { tbCurrencyCode = "USD", codingLevel = "4-2", industryCode = "08", rcbQuantityNum = "3" });

            IList<AccInformationDTO> fi = Saved(AccountEnum.FIOptions);
            // Exactly these two, in this order, whatever else the step was given.
            Assert.Equal(new[] { "AccountCodingLevelItemLength", "TradeKind" }, fi.Select(o => o.Name));
            Assert.Equal("4-2-2", fi[0].Value);
            Assert.Equal("07", fi[1].Value);
            Assert.Equal(new[] { "AccountCodingLevelItemLength", "TradeKind" }, Saved(AccountEnum.AccSetUp).Select(o => o.Name));
            Assert.Empty(Saved(AccountEnum.AccSys));
            // The second step's currency is saved under Currency, not DefaultCurrency.
            Assert.Equal("USD", ((CurrencyStruct)AccountValue.GetAccount(AccountEnum.Currency)).Code);
        }

        [Fact]
        public void BusinessProcessStepSavesTheWorkflowOfEachBranch()
        {
            Assert.True((bool)Step(typeof(BusinessProcessController), "NextStepMethod", new { DropDownListSalesval = "1", DropDownListBuyval = "2", cbSales = true, rb1251 = false }));

            var saved = Saved(AccountEnum.UpgradeGuide).ToDictionary(o => o.InfoID, o => o.Value);
            Assert.Equal("0", saved["122"]);   // sales "1" stores "0"
            Assert.Equal("1", saved["123"]);   // purchase other than "3" stores "1"
            Assert.Equal("0", saved["120"]);   // checked cbSales stores "0"
            Assert.Equal("1", saved["125"]);   // purchase account workflow, rb1251 unchecked
            // 124 and 121 aren't saved from these arguments.
            Assert.False(saved.ContainsKey("124"));
            Assert.False(saved.ContainsKey("121"));
        }

        [Fact]
        public void OnlyCombineCountsTheFirstOption321Only()
        {
            AccountValue.SaveAccount(AccountEnum.GlobalCommon, new List<AccInformationDTO> { new AccInformationDTO { InfoID = "321", Value = "1" } });
            Assert.True((bool)Step(typeof(BusinessProcessController), "OnlyCombine", null));

            // The first 321 is "0". OnlyCombine reads only the first, so the "1" after it doesn't
            // count.
            AccountValue.SaveAccount(AccountEnum.GlobalCommon, new List<AccInformationDTO>
            {
                new AccInformationDTO { InfoID = "321", Value = "0" },
                new AccInformationDTO { InfoID = "321", Value = "1" }
            });
            Assert.False((bool)Step(typeof(BusinessProcessController), "OnlyCombine", null));
        }

        [Fact]
        public void RemovingTheWizardStateForgetsEveryStep()
        {
            EnableFunctions("PriceMode");
            // RemoveObject drops every key of this session, not only the one saved.
            AccountValue.RemoveObject();

            Assert.Null(AccountValue.GetAccount(AccountEnum.Period));
        }

        [Fact]
        public void UnbindingAPurchaseRunsThroughAjaxPro()
        {
            // A user name with '+' and '@' passes the field checks.
            var answer = Web.Ajax("Ufida.T.SM.UIP.CreateAccountController", "UnBindBuyInfo",
                new { cardNo = "C-100", cardCdKey = "K100", userName = "a+b@example.com", orgId = "42", password = "x" });

            Assert.True((bool)answer["value"]["result"]);
        }

        [Fact]
        public void ReactivatingAPurchaseAnswersTheCloudSignInsRefusal()
        {
            // No cloud sign-in is reachable from the tests, so this refusal is the expected
            // answer.
            var answer = Web.Ajax("Ufida.T.SM.UIP.CreateAccountController", "ReActive",
                new { cardNo = "C-100", cardCdKey = "K100", userName = "alice", orgId = "42", password = "x" });

            Assert.False((bool)answer["value"]["result"]);
            Assert.Equal("The cloud sign-in can't be reached.", (string)answer["value"]["message"]);
        }

        [Fact]
        public void UnbindingRefusesEmptyOrUnsafeFields()
        {
            // Each input differs from a valid one in one field: empty user name, empty orgId,
            // non-digit orgId, empty card number, or a quote in the key. All get the same refusal.
            foreach (var input in new[]
            {
                new { cardNo = "C-100", cardCdKey = "K100", userName = "", orgId = "42" },
                new { cardNo = "C-100", cardCdKey = "K100", userName = "alice", orgId = "" },
                new { cardNo = "C-100", cardCdKey = "K100", userName = "alice", orgId = "4a" },
                new { cardNo = "", cardCdKey = "K100", userName = "alice", orgId = "42" },
                new { cardNo = "C-100", cardCdKey = "K'1", userName = "alice", orgId = "42" }
            })
            {
                var answer = Web.Ajax("Ufida.T.SM.UIP.CreateAccountController", "UnBindBuyInfo", input);
                Assert.False((bool)answer["value"]["result"]);
                Assert.Equal("解绑失败！(UnBindBuyInfo)", (string)answer["value"]["message"]);
            }
        }
    }
}
