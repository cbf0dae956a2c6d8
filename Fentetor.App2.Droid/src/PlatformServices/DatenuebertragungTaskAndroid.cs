/*
 * Runs a batch of web service requests for one queue item inside an Android foreground service.
 * StartTask puts the queue item, runner, handler, requests and logger into static fields and then
 * asks Android to start the service. Android runs OnStartCommand on the service instance it
 * creates, and that method reads those statics, so StartTask must fill them before the start.
 * OnStartCommand shows a notification and runs DatenuebertragungStarter.BearbeiteRequestsAsync on
 * a background task, then ends the foreground state and stops the service. StopTask and OnDestroy
 * cancel the token source. After a cancellation, the runner gets OnTaskStopped.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Fentetor.App2.Resources;
using Fentetor.Apps.Common.Droid;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Models;
using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.WebServiceAccess;
using Fentetor.BusinessLayer.WebServiceAccess.Requests;
using Plugin.CurrentActivity;

namespace Fentetor.App2.Droid.PlatformServices
{
	[Service]
	public class DatenuebertragungTaskAndroid : Service, IDatenuebertragungTask
	{
		private const string LoggerClientId = "Datenuebertragung";
		private const int NotificationId = 1;
		private const string NotificationChannelId = "channelid";
		private const string NotificationChannelName = "FENTETOR-APP2";

		/// <summary>
		/// These are static so the service instance that Android creates can read what StartTask
		/// stored on a different instance.
		/// </summary>
		private static IDatenuebertragungRunner _receiver;
		private static WebServiceRequestHandler _handler;
		private static IReadOnlyCollection<IWebServiceRequest> _requests;

		private static Logger _logger;

		private CancellationTokenSource _cts;

		private static DatenuebertragungQueueItem _datenuebertragungQueueItem;

		public void StartTask(DatenuebertragungQueueItem datenuebertragungQueueItem, IDatenuebertragungRunner rec, WebServiceRequestHandler handler, IReadOnlyCollection<IWebServiceRequest> requests, Logger logger)
		{
			_datenuebertragungQueueItem = datenuebertragungQueueItem;
			_receiver = rec;
			_handler = handler;
			_requests = requests;
			_logger = logger;

			Activity activity = CrossCurrentActivity.Current.Activity;
			Intent intent = new Intent(activity, typeof(DatenuebertragungTaskAndroid));

			// From Android 8 (O) on, StartForegroundService is used, and the service must then
			// call StartForeground soon; OnStartCommand does that first.
			if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
			{
				activity.StartForegroundService(intent);
			}
			else
			{
				activity.StartService(intent);
			}
		}

		public void StopTask()
		{
			_cts?.Cancel();
		}

		public override global::Android.OS.IBinder OnBind(Intent intent)
		{
			return null;
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			StartForeground(NotificationId, CreateNotification());

			// Each start command makes a new token source and replaces the field, so StopTask and
			// OnDestroy cancel only the latest run.
			_cts = new CancellationTokenSource();

			Task.Run(async () =>
							{
								_logger?.RegisterClient(LoggerClientId);

								try
								{
									await DatenuebertragungStarter.BearbeiteRequestsAsync(_datenuebertragungQueueItem, _receiver, _handler, _requests, _cts.Token);
								}
								catch (global::Android.OS.OperationCanceledException)
								{
									// Nichts machen
								}
								finally
								{
									// OnTaskStopped is called only after a cancellation; a run
									// that ends normally does not call it.
									if (_cts.IsCancellationRequested)
									{
										_receiver.OnTaskStopped();
									}

									// Passing true also removes the notification.
									StopForeground(true);

									Intent stopIntent = new Intent(this, typeof(DatenuebertragungTaskAndroid));
									// Stops through the service itself, so no foreground activity
									// is needed when the transfer ends.
									StopService(stopIntent);
								}
							}, _cts.Token);

			// Sticky asks Android to recreate the service if the process is killed while it runs.
			return StartCommandResult.Sticky;
		}

		private Notification CreateNotification()
		{
			// Notification channels exist only from Android O on, so the channel is created only
			// there.
			var notificationChannelId = global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O ? GetNotificationChannel() : "";
			var builder = new NotificationCompat.Builder(this, notificationChannelId);
			builder.SetContentTitle(AppResources.AppTitel)
					.SetContentText(AppResourcesCommon.DatenuebertragungUebertragung)
					.SetSmallIcon(Fentetor.Apps.Common.Droid.Resource.Drawable.mr_button_connected_light)
					.SetOngoing(false);

			return builder.Build();
		}

		private string GetNotificationChannel()
		{
			var notificationManager = (NotificationManager)GetSystemService(NotificationService);
			// Private visibility hides the notification's content on a secure lock screen.
			var channel = new NotificationChannel(NotificationChannelId, NotificationChannelName, NotificationImportance.None) { LockscreenVisibility = NotificationVisibility.Private };

			notificationManager.CreateNotificationChannel(channel);

			return NotificationChannelId;
		}

		/// <summary>
		/// Cancels a run that is still active and deregisters the logger client that the background
		/// task registered.
		/// </summary>
		public override void OnDestroy()
		{
			if (_cts != null)
			{
				_cts.Cancel();
			}

			_logger?.DeregisterClient(LoggerClientId);

			base.OnDestroy();
		}
	}
}
