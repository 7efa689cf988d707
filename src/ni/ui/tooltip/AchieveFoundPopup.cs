/*
 * Achievement popup window that animates in when shown. It starts at 0.6 scale and 0.3 below, then
 * over 0.5 s grows with an overshoot to 1.06 and settles to 1.0 while sliding up to
 * myPositionOffset. Both tweens are added to TweenEngine and destroyed when the window is
 * destroyed, because their callbacks write to its transform without a null check.
 */
using ni.tween;
using ni.game.based;
using ni.tween.ease;
using UnityEngine;

namespace ni.ui.tooltip
{
    /// <summary>
    /// Всплывающее окно о получении достижения.
    /// </summary>
    public class AchieveFoundPopup : UIWindowBaseObject
    {
        /// <summary>
        /// Смещение окна.
        /// </summary>
        public Vector3 myPositionOffset = Vector3.zero;

        /// <summary>
        /// Установки иконки достижения.
        /// </summary>
        /// <param name="iconPathAndName">Путь к иконке и её имя.</param>
        public void setAchieveIcon(string iconPathAndName)
        {
            // If there is no child named "AchieveIcon", the icon is left unchanged.
            SpriteObject icon = getChildByName<SpriteObject>("AchieveIcon");
            if (icon != null) {icon.setSprite(iconPathAndName);};
        }

        protected override void onShow()
        {
            // These starting values equal the tweens' start values (0.6 scale, −0.3 y), so the
            // first frame does not jump; this y ignores myPositionOffset until the first position
            // callback.
            transform.localScale = new Vector3(0.6f, 0.6f, transform.localScale.z);
            transform.SetLocalY(-0.3f);
            
            ITween scaleTween = TweenEngine.addTween(
                new TweenChain(
                    new Tween(0.5f, 0.6f, 1.06f, EaseExponential.easeOut,
                        value =>
                        {
                            var scale = (float) value;
                            // Keeps the current z scale, unlike the effects in
                            // CityBuilderTweenEffects, which force z to 1.
                            transform.localScale = new Vector3(scale, scale, transform.localScale.z);
                        }),
                    new Tween(0.1f, 1.06f, 1.0f, EaseLinear.easeNone,
                        value =>
                        {
                            var scale = (float) value;
                            transform.localScale = new Vector3(scale, scale, transform.localScale.z);
                        })
                )
            );
            
            // With no ease, y goes from myPositionOffset.y − 0.3 to myPositionOffset.y; x and z
            // come straight from the offset.
            ITween positionTween = TweenEngine.addTween(new Tween(0.5f, -0.3f, 0.0f, null,
                value =>
                {
                    transform.localPosition = new Vector3(myPositionOffset.x, myPositionOffset.y + (float) value,
                        myPositionOffset.z);
                }));
            
            // The handles from addTween are kept so both tweens can be stopped together on
            // destroy.
            addDestroyHandler(() =>
            {
                scaleTween.destroy();
                positionTween.destroy();
            });
        }
    }
}
