/*
 * Launcher activity that shows the splash theme and starts MainActivity on resume; NoHistory keeps
 * it off the back stack.
 */
using Android.App;
using AndroidX.AppCompat.App;

namespace Fentetor.App2.Droid
{
	[Activity(Theme = "@style/FentetorTheme.Splash", MainLauncher = true, Name = "com.example.app2.SplashActivity", NoHistory = true)]
	public class SplashActivity : AppCompatActivity
	{

		protected override void OnResume()
		{
			base.OnResume();

			StartActivity(new Android.Content.Intent(Application.Context, typeof(MainActivity)));
		}
	}
}
