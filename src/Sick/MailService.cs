/*
 * Opens a mailto link to Define.MAIL_ADDRESS with the caller's subject and a body giving the
 * bundle version and OS name.
 */
using System;
using UnityEngine;

namespace Sick {
public class MailService : Tack.SingletonMonoBehaviour<MailService> {
    // 問い合わせメールを開く (件名 + アプリのバージョン)
    public void claim(string subject) {
        string body = "Version: " + Define.BUNDLE_VERSION + "\nOS: " + Define.OS_NAME + "\n\n";
        // Percent-encoding keeps spaces, ampersands and newlines inside their fields; a null
        // subject becomes empty.
        Application.OpenURL("mailto:" + Define.MAIL_ADDRESS
            + "?subject=" + Uri.EscapeDataString(subject ?? string.Empty)
            + "&body=" + Uri.EscapeDataString(body));
    }
}
}
