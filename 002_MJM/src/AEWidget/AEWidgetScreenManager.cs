/*
 * Screen manager that also records which AEScreens value it serves.
 */
namespace AEWidget
{
	using DraveBex;
	
	public class AEWidgetScreenManager : AEAuthScreenManager
	{
		public AEWidgetScreenManager()
		{
			
		}
		
		public AEScreens aeScreen { 
			get;
			set;
		}
	}
}
