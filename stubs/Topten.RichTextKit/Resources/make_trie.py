# Writes WordBoundaryClasses.trie: the word boundary class (see WordBoundaryClass.cs) of every code
# point, from Python's Unicode database, in the trie format that UnicodeTrie reads (big-endian
# header: highStart, errorValue, data length in bytes; then the int32 data deflated twice).
import struct, sys, unicodedata, zlib

IGNORE, SPACE, ALPHADIGIT, PUNCTUATION = 0, 1, 2, 3

def boundary_class(cp):
    if cp in (0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x85, 0x2028, 0x2029):
        return SPACE
    cat = unicodedata.category(chr(cp))
    if cat[0] in 'LN':
        return ALPHADIGIT
    if cat == 'Zs':
        return SPACE
    if cat[0] in 'PS':
        return PUNCTUATION
    return IGNORE

index = [0] * 0x820
blocks = {}
data = []
base = len(index)
def block_offset(values):
    key = tuple(values)
    if key not in blocks:
        blocks[key] = base + len(data)
        data.extend(values)
    return blocks[key]

for b in range(0x800):
    index[b] = block_offset([boundary_class(cp) for cp in range(b << 5, (b + 1) << 5)]) >> 2
ignore_block = block_offset([IGNORE] * 32) >> 2
for b in range(0x20):
    index[0x800 + b] = ignore_block
values = index + data + [ALPHADIGIT] * 4  # code points from 0x10000 on: data[len - 4]

raw = struct.pack('<%di' % len(values), *values)
def deflate(b):
    c = zlib.compressobj(9, zlib.DEFLATED, -15)
    return c.compress(b) + c.flush()
with open(sys.argv[1] if len(sys.argv) > 1 else 'WordBoundaryClasses.trie', 'wb') as f:
    f.write(struct.pack('>iIi', 0x10000, IGNORE, len(values) * 4))
    f.write(deflate(deflate(raw)))
