namespace VisorCartas.controllers
{
	/// <summary>
	/// Paso en curso del arranque, que FormLauncherController comunica a la ventana de inicio.
	/// </summary>
	public class CurrentThreadState
	{
		public string currentItemName;
		public string currentItemDescription;
	}
}
