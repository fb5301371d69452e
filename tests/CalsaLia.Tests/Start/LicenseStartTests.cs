/*
 * Checks the licence steps of the program's start against a local licence server, and checks the
 * per-room HUD rule on its own. The class fixture starts one Server on a port the system chooses,
 * shares it with every test in the class and disposes it afterwards. The sender is given only that
 * port. The requests follow the start's order: key first, then version, licence, trial and room
 * licence, and the sender's Decryptor reads every signed answer.
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using CalsaLiaLive.LiveActions;
using ClientServerCommon;
using Common;
using LicenseServer;
using Xunit;
using ZenreVex;
using ZenreVex.Common;

namespace CalsaLia.Tests.Start
{
    /// <summary>
    /// The licence part of Loader.LoadAsync against the licence-server stand-in (LoadAsync itself
    /// needs WPF). The sender finds the server through its own settings; only the stand-in's
    /// port, free at start, is given to it.
    /// </summary>
    [Collection("Licence")]
    public class LicenseStartTests : IClassFixture<LicenseStartTests.StandIn>
    {
        public class StandIn : IDisposable
        {
            /// <summary>
            /// Port 0 leaves the choice of port to the system; server.Port then gives the one in
            /// use.
            /// </summary>
            public readonly Server Server = new Server(0);

            public StandIn() => Server.Start();

            public void Dispose() => Server.Dispose();
        }

        private readonly Server server;

        /// <summary>
        /// xUnit passes the one fixture instance to every test in the class.
        /// </summary>
        public LicenseStartTests(StandIn standIn) => server = standIn.Server;

        /// <summary>
        /// Ignores every status, since these tests check only the answers.
        /// </summary>
        private class Observer : ILoadStatusObserver
        {
            public void OnStatusChanged(string status) { }

            public void OnConnectionLost() { }

            public void OnReconnected() { }
        }

        [Fact]
        public async Task Start_LicenceTrialAndPokerMasterLicenceAreRefused()
        {
            var observer = new Observer();
            var sender = Workflow.Get<EncryptedMessageSender>();
            // Registering the instance makes later Workflow lookups return this sender, with the
            // port set below.
            Workflow.RegisterInstance(sender);
            sender.Port = server.Port;

            // The key request comes first; the sender's Decryptor is then used to read the signed
            // data in the later answers.
            await sender.RequestKeyUntilConnectedAsync(observer);
            var versionInfo = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = VersionProvider.VersionString.ToString() }, observer);
            LicenseProvider.LicenseInfoAnswer = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), observer);
            LicenseProvider.TrialInfoAnswer = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), observer);
            // The provider needs the decryptor to read the answers stored above.
            LicenseProvider.Decryptor = sender.Decryptor;
            var pokerMasterLicense = await sender.RequestUntilConnectedAsync(new PokerMasterLicenseRequest(), observer);
            PokerMasterLicenseProvider.PokerMasterLicenseAnswer = pokerMasterLicense;

            // The client version is current: it is neither unsupported nor required to update.
            Assert.False(versionInfo.IsUnsupported || versionInfo.IsRequired);
            Assert.False(LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).IsActive);
            Assert.False(LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
            var subscription = pokerMasterLicense.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);
            var trial = pokerMasterLicense.TrialInfo(LicenseProvider.Decryptor);
            // A cash hand with a 0.02 big blind, no straddle and no hero seat.
            var cashHandWithoutHero = CashHand(bbAmount: 0.02, straddle: 0);
            Assert.False(PokerMasterLicenseProvider.IsHudAllowed(cashHandWithoutHero, subscription, trial));
            Assert.False(PokerMasterLicenseProvider.IsHhSavingAllowed(cashHandWithoutHero, subscription, trial));
            Assert.False(PokerMasterLicenseProvider.IsDynamicsEnabled(subscription, trial));
            // With no subscription and no trial, every room feature is refused.
            Assert.False(PokerMasterLicenseProvider.IsMiningImportAllowed(subscription, null));

            // Licence data changed on the client no longer matches the server's signature.
            var licence = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), observer);
            // Only the data is replaced; the signature stays the one the server made.
            licence.SignedSubscriptionInfo.Data = MessageWire.Serialize(new SubscriptionInfo { IsActive = true });
            Assert.Throws<CryptographicException>(() => licence.SubscriptionInfo(sender.Decryptor));
        }

        [Theory]
        [InlineData(true, 100, 0, false, null, true)]      // tournaments always get the HUD
        [InlineData(false, 100, 0, true, null, true)]      // an active trial opens every stake
        [InlineData(false, 2, 0, false, 2, true)]          // the big blind within the licence's limit
        [InlineData(false, 2, 4, false, 2, false)]         // a straddle is the stake compared
        [InlineData(false, 1000, 0, false, int.MaxValue, true)] // no limit
        [InlineData(false, 1, 0, false, null, false)]      // no licence, no trial
        public void PokerMasterHud_FollowsTheLicence(bool isTourney, double bbAmount, double straddle, bool isTrialActive, int? nlCashMaxBb, bool expected)
        {
            var hand = CashHand(bbAmount, straddle);
            hand.StartHandLive.IsTourney = isTourney;
            // Without a limit the licence is null, as for a client that has none; int.MaxValue is
            // used for no limit.
            var license = nlCashMaxBb.HasValue ? new PokerMasterSubscriptionInfo { IsActive = true, NlCashMaxBb = nlCashMaxBb.Value } : null;
            var trial = new PokerMasterTrialInfo { IsActive = isTrialActive };

            // In the straddle case the limit is 2: a big blind of 2 alone would pass, but the
            // straddle of 4 is the stake compared, and it is over the limit.
            Assert.Equal(expected, PokerMasterLicenseProvider.IsHudAllowed(hand, license, trial));
            // A null hand is rejected with ArgumentNullException whatever the licence.
            Assert.Throws<ArgumentNullException>(() => PokerMasterLicenseProvider.IsHudAllowed(null, license, trial));
        }

        private static LiveHandActions CashHand(double bbAmount, double straddle)
        {
            // IsTourney stays false unless a test sets it.
            return new LiveHandActions { StartHandLive = new StartHandLive { GameNumber = 1, BBAmount = bbAmount, Straddle = straddle } };
        }
    }
}
