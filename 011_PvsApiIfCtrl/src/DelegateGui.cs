namespace PvsApiIfCtrl
{
    /// <summary>
    /// GUIへのコールバック関数。
    /// </summary>
    /// <param name="state">画面表示の状態フラグ</param>
    /// <param name="message">ガイダンスメッセージ</param>
    /// <param name="silhouetteInfo">シルエットイメージ情報</param>
    public delegate int DelegateGui(uint state, PvsApiIfGuiMessage message, PvsSilhouetteInfo silhouetteInfo);
}
