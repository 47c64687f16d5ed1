//ゲームのフェードアウト（5ならタイトルへ、6ならもう一度ゲームへ）
public class FadeGameOut : FadeTitleOut {
	/// <summary>
	/// Any value other than 5, not only 6, reloads Game.
	/// </summary>
	protected override string Scene(){
		return ControllerGame.flag_game == 5 ? "Title" : "Game";
	}
}
