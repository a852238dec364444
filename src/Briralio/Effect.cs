/*
 * Fading, growing sprite effect. Each update lowers the renderer's alpha by fadeSpeed per second
 * and grows its scale by scaleSpeed per second. Once alpha reaches zero, the object deactivates
 * and resets its scale. ResetGraphic restores the tint and unit scale so the effect can be shown
 * again.
 */
using UnityEngine;

namespace Briralio
{
	public class Effect : Entity 
	{
        [Space][SerializeField]
        private Color tint = Color.white;
        [SerializeField]
        private float fadeSpeed = 2f;
        [SerializeField]
        private float scaleSpeed = 2f;

        private Color changeColor = Color.clear;

        public void ResetGraphic()
        {
            m_Renderer.color = tint;
            m_Renderer.transform.localScale = Vector3.one;
        }
        public override void m_Update(float deltaTime)
        {
            base.m_Update(deltaTime);

            if (!m_Renderer)
            {
                return;
            }

            //Update the graphic
            changeColor.a = fadeSpeed * deltaTime;
            // Only alpha is subtracted because changeColor keeps zero RGB; for example, with
            // fadeSpeed 2 starting from alpha 1 the effect vanishes after 0.5 seconds.
            m_Renderer.color -= changeColor;

            m_Renderer.transform.localScale += Vector3.one * (scaleSpeed * deltaTime);

            if (m_Renderer.color.a <= 0f)
            {
                gameObject.SetActive(false);
                m_Renderer.transform.localScale = Vector3.one;
            }
        }
	}
}
