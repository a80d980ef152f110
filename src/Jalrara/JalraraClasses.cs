/*
 * Collects the panel, position, deck and foundation managers from this same GameObject into public
 * fields, so other scripts that look this object up by name can reach each manager through it.
 */
using UnityEngine;

namespace Jalrara
{
    public class JalraraClasses : MonoBehaviour
    {

        public PanelManager panel;
        public PositionManager position;
        public DeckManager deck;
        public FoundationManager foundation;


        /// <summary>
        /// Awake runs before any Start, so scripts that fetch this object in their Start find the
        /// fields already filled.
        /// </summary>
        void Awake()
        {
            panel = transform.GetComponent<PanelManager>();
            position = transform.GetComponent<PositionManager>();
            deck = transform.GetComponent<DeckManager>();
            foundation = transform.GetComponent<FoundationManager>();



        }





    }
}
