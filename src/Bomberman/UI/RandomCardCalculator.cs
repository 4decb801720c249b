/*
 * Picks a card type at random by weight. Add stores each type with its weight, counting negative
 * weights as 0, and GetRandomCard walks the running sums. With weights 70 and 30, a draw of 85
 * passes the first card and lands in the second.
 */
using System.Collections.Generic;

namespace Bomberman.UI
{
    // Weighted pick of a card type: each type is drawn with its share of the percentages added.
    public class RandomCardCalculator
    {
        private List<CardType> cardTypes = new List<CardType>();
        private List<int> percentages = new List<int>();
        private int total;

        public void Add(CardType cardType, int percentage)
        {
            percentage = percentage > 0 ? percentage : 0;
            cardTypes.Add(cardType);
            percentages.Add(percentage);
            total += percentage;
        }

        public CardType GetRandomCard()
        {
            // With a total of 0 the draw is 0, no card's weight exceeds it, and NONE is returned.
            int pick = UnityEngine.Random.Range(0, total);
            for (int i = 0; i < cardTypes.Count; i++)
            {
                if (pick < percentages[i])
                {
                    return cardTypes[i];
                }
                pick -= percentages[i];
            }
            return CardType.NONE;
        }
    }
}
