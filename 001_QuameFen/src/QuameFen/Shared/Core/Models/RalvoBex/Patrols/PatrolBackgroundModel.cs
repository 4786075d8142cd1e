/*
 * On a login that starts a new session, requests patrol auto-assignment from PatrolModel after a
 * ten-second delay. SubscribeToMessengerEvents registers the filtered handler, and
 * RequestAutoAssignment starts the delayed work in the background.
 */
using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Messenger;

using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;


namespace QuameFen.Shared.Core.Models.RalvoBex.Patrols
{
    public class PatrolBackgroundModel : RangerBackgroundModel
    {
        private const int DELAY_BETWEEN_LOGIN_AND_AUTOASSIGN_IN_SECONDS = 10;


        public PatrolBackgroundModel() : base()
        {

        }

        protected override bool SubscribeToMessengerEvents()
        {
            BaseMessage.Subscribe<SessionEventMessage>(async (d) => { await RequestAutoAssignment(); }, f => f.SessionEvent == SessionEvent.Login && f.LoginSessionType == LoginSessionType.New);
            return true;
        }


        private Task<bool> RequestAutoAssignment()
        {
            // Not awaited: the returned true means only that the work was started, and any failure
            // inside stays in the background task.
            Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromSeconds(DELAY_BETWEEN_LOGIN_AND_AUTOASSIGN_IN_SECONDS));

                PatrolModel oModel = new PatrolModel();
                await oModel.RequestPatrolAutoAssignment();
            });
            return Task.FromResult(true);
        }

    }
}
