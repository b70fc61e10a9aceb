/*
 * Keeps player health and score, sets run speed and the health bar from UI images each frame, and
 * calls the Timer and Spawn_LeveL_UP components on this GameObject for level-ups and game over.
 */
using UnityEngine;

namespace DalleDex
{
    public class UI_RUN : MonoBehaviour
    {
        [SerializeField] GameObject Sound;
        [SerializeField] GameObject UI;
        [SerializeField] GameObject UI_HP;
        [SerializeField] GameObject Player;
        [SerializeField] public int LeveL_Now;
        [SerializeField] GameObject UI_Level;
        [SerializeField] private float HP = 100;
        [SerializeField] private float Mina_Damage =20;
        [SerializeField] private float Lazer_Damage =15;
        [SerializeField] private AudioSource I;
        void Update()
        {
            

            // Maps the image fill (0 to 1) linearly to a run speed of 6 to 11, so a half fill
            // gives 8.5.
            Player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_RunSpeed = (UI.GetComponent<UnityEngine.UI.Image>().fillAmount * 5) + 6;

            // The bar assumes a maximum of 100, so HP 60 shows a 0.6 fill.
            UI_HP.GetComponent<UnityEngine.UI.Image>().fillAmount = HP / 100;
        }
        public void UpLeveL ()
        {
            I.Play();
            this.GetComponent<Timer>().Seconds_Plus();
            LeveL_Now = LeveL_Now + 1;
            // Shows the new score against Level_Need, for example "Score: 3 \ 10".
            UI_Level.GetComponent<UnityEngine.UI.Text>().text = "Score: " + LeveL_Now + " \\ " + this.GetComponent<Spawn_LeveL_UP>().Level_Need;
            this.GetComponent<Spawn_LeveL_UP>().Spawn();
        }
        public void Mina ()
        {
            HP = HP - Mina_Damage;
            // With the default damage, five mines (100 to 0) or seven lasers (100 to -5) reach
            // this.
            if (HP < 1)
            {
                this.GetComponent<Timer>().OVERS();
            }
        }
        public void Lazer ()
        {
            HP = HP - Lazer_Damage;
            if (HP < 1)
            {
                this.GetComponent<Timer>().OVERS();
            }
        }
        public void HPP ()
        {
            HP = 100;
        }

    }
}
