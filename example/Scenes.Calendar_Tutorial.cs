using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		private static void _CalendarTutorial()
		{
			CalendarTutorial main = Add<CalendarTutorial>("CalendarTutorial");
			GameObject root = main.gameObject;

			main.messageBox = MsgBox("MessageBox", root);

			main.dateSelecter = Add<DateSelecter>("DateSelecter", root, false);
			GameObject background = Obj("Background", main.dateSelecter.gameObject);
			Label("Title", background);
			foreach (string field in new[] { "Year", "Month", "Day" })
			{
				GameObject row = Obj(field, background);
				Label("Label", row);
				Obj("Plus", row);
				Obj("Minus", row);
			}
			Obj("BtnConfirm", main.dateSelecter.gameObject);

			Label("BtnBeginDate", root);
			Label("BtnEndDate", root);
			Obj("BtnBack", root);
			Obj("BtnRecord", root);
			Obj("BtnAR", root);

			UIInput inputName = Add<UIInput>("Input_Name", root);
			InputName mirror = Add<InputName>("InputName", root);
			mirror.tempInput = inputName;
			mirror.nameLabel = Label("Label", inputName.gameObject);
			Label("Label", Add<UIInput>("Input_Period", root).gameObject);

			Add<UISprite>("TutorialBar").gameObject.AddComponent<CalendarTutorialBar>();
			main.Tutorial = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				main.Tutorial[i] = Obj("Tutorial" + (i + 1), null, false);
				Button("BtnNext", main.Tutorial[i], main.ClickTutorial);
			}
		}
	}
}
